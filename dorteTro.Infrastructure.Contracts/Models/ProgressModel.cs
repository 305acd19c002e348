/*
 * Carries a progress percentage with optional message text and parameters.
 */
using System;

namespace dorteTro.Infrastructure.Contracts.Models
{
    public class ProgressModel
    {
        public string MessageText { get; set; }
        public double Percentage { get; set; }
        public string[] MessageParams { get; set; }
        /// <summary>
        /// Percentage is stored with no range check. Omitting the text gives "", and omitting the
        /// parameters gives an empty array.
        /// </summary>
        public ProgressModel(double pPercentage, string pMessageText = "", params String[] pMessageParams)
        {
            Percentage = pPercentage;
            MessageText = pMessageText;
            MessageParams = pMessageParams;
        }
    }
}
