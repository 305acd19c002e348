/*
 * Pairs a message text with its string parameters. Calling the constructor with no extra arguments
 * leaves MessageParams as an empty array, not null.
 */
using System;

namespace dorteTro.Infrastructure.Contracts.Models
{
    public class MessageModel
    {
        public string MessageText { get; set; }
        public string[] MessageParams { get; set; } 
        public MessageModel(String pMessageText, params String[] pMessageParams)
        {
            MessageText = pMessageText;
            MessageParams = pMessageParams;
        }
    }
}
