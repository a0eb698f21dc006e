using Newtonsoft.Json;

namespace Zalmelin.Security.SecurityHealthCheck.Results
{
    /// <summary>
    /// Represents an item with an associated type value.
    /// </summary>
    public abstract class TypedItem : Item
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TypedItem"/> class.
        /// </summary>
        /// <param name="id">The item ID.</param>
        /// <param name="name">The item name.</param>
        /// <param name="type">The item type.</param>
        protected TypedItem(int id, string name, string type)
            : base(id, name)
        {
            // Set only here. Serialized after Name and Id, ahead of members with no order.
            Type = type;
        }

        /// <summary>
        /// Gets the item type.
        /// </summary>
        [JsonProperty(Order = -1)]
        public string Type { get; private set; }
    }
}
