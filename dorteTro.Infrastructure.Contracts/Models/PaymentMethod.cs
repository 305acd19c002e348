/*
 * Pairs a payment kind with a name. The parameterless constructor leaves Type at Invoice, which is
 * its zero value.
 */
using System;
namespace dorteTro.Infrastructure.Contracts.Models
{
    public class PaymentMethod :BaseClass
    {
        public PaymentMethod()
        {
        }
        public PaymentMethod(PaymentMethodType type, string name)
        {
            Type = type;
            Name = name;
        }
        public PaymentMethodType Type { get; set; }
        public string Name { get; set; }
    }
}
