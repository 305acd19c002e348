namespace dorteTro.Infrastructure.Contracts.Models
{
    /// <summary>
    /// The dealer's numbers and name; serialized as an order's Sender.
    /// </summary>
    public class SubDealerDataModel
    {
        public int SubDealerID { get; set; }
        public string DealerNumber { get; set; }
        public string SubDealerNumber { get; set; }
        public string Name { get; set; }
    }
}
