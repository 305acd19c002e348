/*
 * A shipping option with its kind, name, internal name, price and display text, and a Country.
 * Equality and the hash code use only Price, Type and InternalName. Two options that differ only
 * in Name, PriceText or Country therefore count as equal, for example as dictionary keys or in
 * Contains.
 */
using System;
namespace dorteTro.Infrastructure.Contracts.Models
{
    public class ShippingType: BaseClass
    {
        public ShippingType()
        {
        }
        /// <summary>
        /// Creates an empty Country with null code and name. The parameterless constructor instead
        /// leaves Country null.
        /// </summary>
        public ShippingType(ShippingTypeEnum type,string name,string internalname)
        {
            Type = type;
            Name = name;
            this.InternalName = internalname;
            Country = new Country();
        }
        /// <summary>
        /// Builds the Country from the given code and name. Note that Code and CountryName here are
        /// parameters, not properties of this type.
        /// </summary>
        public ShippingType(ShippingTypeEnum type, string name, decimal price,string internalName,string Code,string CountryName)
        {
            Type = type;
            Name = name;
            Price = price;
            this.InternalName = internalName;
            Country = new Country(Code,CountryName);
        }
      
        public ShippingTypeEnum Type {get;set;}
        public string Name {get;set;}
        public string InternalName { get; set; }
        public decimal Price {get;set;}
        public string PriceText { get; set; }
        public Country Country { get; set; }

        public override bool Equals(object obj)
        {
            // Requires exactly the same runtime type, so an instance of a subclass never equals a
            // plain ShippingType.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            ShippingType p = (ShippingType)obj;
            if (this.Price != p.Price)
                return false;
            if (this.Type != p.Type)
                return false;
            if (this.InternalName != p.InternalName )
                return false;
            return true;
        }

        /// <summary>
        /// Built from the same three values as Equals, so equal types share a hash code.
        /// </summary>
        public override int GetHashCode()
        {
            // All three values are settable, so changing one while the object is in a hash-based
            // collection makes it unfindable there.
            return Price.GetHashCode() ^ Type.GetHashCode() ^ (InternalName == null ? 0 : InternalName.GetHashCode());
        }
    }
}
