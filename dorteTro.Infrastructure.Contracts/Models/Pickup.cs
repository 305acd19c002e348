namespace dorteTro.Infrastructure.Contracts.Models
{
    /// <summary>
    /// A store where the customer can pick up the order.
    /// </summary>
    public class Pickup
    {
        public int PickupID { get; set; }
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Street { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Email { get; set; }
        public string Fon { get; set; }
        public string Fax { get; set; }
        public string Info { get; set; }

        /// <summary>
        /// The store's name, which is its Company.
        /// </summary>
        public string Name
        {
            get { return Company; }
        }
    }
}
