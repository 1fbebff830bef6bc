// Stand-in for the video SDK's MPLATFORMLib.MElement (an element of a mixer's scene). It keeps its type,
// properties and the elements added under it; nothing is drawn.
using System.Collections.Generic;

namespace MPLATFORMLib
{
    public class MElement : IMElements
    {
        private readonly List<MElement> elements = new List<MElement>();

        internal MElement(string id, string type, string props)
        {
            Id = id;
            Type = type;
            Props = props;
        }

        internal string Id { get; }

        internal string Type { get; }

        internal string Props { get; }

        public void ElementsAdd(string bsID, string bsType, string bsProps, out MElement ppElement, double dblTimeForChange)
        {
            ppElement = new MElement(bsID, bsType, bsProps);
            lock (elements)
            {
                elements.Add(ppElement);
            }
        }
    }
}
