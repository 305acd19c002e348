/*
 * Extension methods that keep at most one payment method per type in an observable collection and
 * return that same collection for chaining.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using dorteTro.Infrastructure.Contracts.Models;

namespace dorteTro.Tools
{
    public static class PaymentMethods
    {
        public static ObservableCollection<PaymentMethod> RemovePayment(this ObservableCollection<PaymentMethod> paymentMethods, PaymentMethodType type)
        {
            // Removes only the first entry of that type; an absent type leaves the collection
            // unchanged.
            if (paymentMethods.Count(pm => pm.Type == type) > 0)
                paymentMethods.Remove(paymentMethods.First(pm => pm.Type == type));
            return paymentMethods;
        }

        public static ObservableCollection<PaymentMethod> AddPayment(this ObservableCollection<PaymentMethod> paymentMethods, PaymentMethodType type, Decimal fee, string currency)
        {
            if (paymentMethods.Count(pm => pm.Type == type) == 0)
            {
                string Text = type.ToString();
                // Only this type gets a fallback text with placeholders; other types fall back to
                // their enum name.
                if (Text == "Nachnahme")
                    Text = "Nachnahme mit {0} {1} Gebühr";

                Text = Translator.Translate("dorteTro.ShoppingCart.PaymentMethod." + type.ToString(), Text);
                // Fee and currency fill {0} and {1} in whichever text the translator returned; a
                // text without placeholders comes out unchanged.
                Text = string.Format(Text, fee, currency);

                var pm = new PaymentMethod(type, Text);
                paymentMethods.Add(pm);
            }
            return paymentMethods;
        }
    }
}
