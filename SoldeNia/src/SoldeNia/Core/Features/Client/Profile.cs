using SymeBex.Attributes;

namespace SoldeNia.Core.Features.Client
{
    /// <summary>
    /// A saved set of channel settings that can be run across all channels; the store hands out its Id.
    /// </summary>
    public class Profile
    {
        [PrimaryKey]
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
