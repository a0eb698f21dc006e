using Newtonsoft.Json;

namespace Zalmelin.Security.SecurityHealthCheck.Results
{
    // ReSharper disable once CheckNamespace
    /// <summary>
    /// Represents a generic element of information produced by a health check test.
    /// </summary>
    public abstract class Item
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Item"/> class.
        /// </summary>
        /// <param name="id">The item ID.</param>
        /// <param name="name">The item name.</param>
        protected Item(int id, string name)
        {
            // Serialized order is Name (-3), then Id (-2), then Type (-1) from TypedItem, ahead of
            // members that have no order.
            Id = id;
            Name = name;
        }

        /// <summary>
        /// Gets the item ID.
        /// </summary>
        [JsonProperty(Order = -2)]
        public int Id { get; }

        /// <summary>
        /// Gets the item name.
        /// </summary>
        [JsonProperty(Order = -3)]
        public string Name { get; }


        /// <summary>
        /// Whether or not the Name field should be serialized.
        /// </summary>
        public virtual bool ShouldSerializeName() => true;

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Hash and equality use Id only, so items with the same Id and a different name
            // collide as one set element or dictionary key.
            return Id;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">An object to compare with the current object.</param>
        public override bool Equals(object obj)
        {
            // Null gives false. The concrete type is not compared, so two different Item
            // subclasses with the same Id are equal.
            if (obj is not Item item)
                return false;

            return Id == item.Id;
        }
    }
}
