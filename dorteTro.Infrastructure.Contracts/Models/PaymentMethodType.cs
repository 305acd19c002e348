/*
 * Payment kinds. Invoice is 0, so it is the default value.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public enum PaymentMethodType
    {
        Invoice,
        Online,
        Nachnahme,
    }
}
