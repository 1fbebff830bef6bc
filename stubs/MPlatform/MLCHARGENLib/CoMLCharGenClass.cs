// Stand-in for the video SDK's MLCHARGENLib character generator (the overlay items drawn over the video) and its
// structs. Nothing is drawn: it keeps its items in z-order with their description, properties, text, position
// and shown state, so they can be read back.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace MLCHARGENLib
{
    public struct tagPOINT
    {
        public int x;
        public int y;
    }

    public struct CG_ITEM_PROPS
    {
        public tagPOINT ptPos;
    }

    public struct CG_TEXT_PROPS
    {
        public short nFontHeight;
        public string bsTextString;
    }

    public class CoMLCharGenClass
    {
        private List<Item> items = new List<Item>();
        private readonly object sync = new object();
        private int added;

        /// <summary>
        /// Adds the item at the position; an empty id gets a new one. An item with the same id is replaced.
        /// </summary>
        public void AddNewItem(string bsItemDesc, double dblPosX, double dblPosY, int nZOrder, int bShow, ref string pbsItemID)
        {
            lock (sync)
            {
                if (string.IsNullOrEmpty(pbsItemID))
                {
                    pbsItemID = "item" + added;
                }
                var id = pbsItemID;
                items.RemoveAll(i => i.Id == id);
                var item = new Item { Id = id, Desc = bsItemDesc, ZOrder = nZOrder, Shown = bShow != 0 };
                item.Base.ptPos = new tagPOINT { x = (int)dblPosX, y = (int)dblPosY };
                items.Add(item);
                items = items.OrderBy(i => i.ZOrder).ToList();
                added++;
            }
        }

        public void RemoveItem(string bsItemID, int nTimeForChange)
        {
            lock (sync)
            {
                items.Remove(Find(bsItemID));
            }
        }

        /// <summary>
        /// Keeps the property; "text" is the item's text, the same as TextSetProps sets.
        /// </summary>
        public void SetItemProperties(string bsItemID, string bsPropName, string bsPropValue, string bsAttributes, int nTimeForChange)
        {
            var item = Find(bsItemID);
            item.Props[bsPropName] = bsPropValue;
            if (bsPropName == "text")
            {
                item.Text.bsTextString = bsPropValue;
            }
        }

        public void GetItemProperties(string bsItemID, string bsPropName, out string pbsPropValue)
        {
            var item = Find(bsItemID);
            pbsPropValue = bsPropName == "text" ? item.Text.bsTextString : item.Props.TryGetValue(bsPropName, out var value) ? value : string.Empty;
        }

        public void ShowItem(string bsItemID, int bShow, int nTimeForChange)
        {
            Find(bsItemID).Shown = bShow != 0;
        }

        public void TextGetProps(string bsItemID, out CG_TEXT_PROPS pTextProps)
        {
            pTextProps = Find(bsItemID).Text;
        }

        public void TextSetProps(string bsItemID, ref CG_TEXT_PROPS pTextProps, int nAttr, int nZOrder)
        {
            Find(bsItemID).Text = pTextProps;
        }

        /// <summary>
        /// Gives the item's description with its base props.
        /// </summary>
        public void GetItemBaseProps(string bsItemID, out string pbsItemDesc, out CG_ITEM_PROPS pItemProps)
        {
            var item = Find(bsItemID);
            pbsItemDesc = item.Desc;
            pItemProps = item.Base;
        }

        public void SetItemBaseProps(string bsItemID, ref CG_ITEM_PROPS pItemProps, int nTimeForChange)
        {
            Find(bsItemID).Base = pItemProps;
        }

        public void GetItemsCount(out int pnCount)
        {
            lock (sync)
            {
                pnCount = items.Count;
            }
        }

        /// <summary>
        /// Items are counted from the back of the z-order.
        /// </summary>
        public void GetItem(int nIndex, ref string pbsItemID)
        {
            lock (sync)
            {
                if (nIndex < 0 || nIndex >= items.Count)
                {
                    throw new COMException($"No item at index {nIndex}.");
                }
                pbsItemID = items[nIndex].Id;
            }
        }

        public void ChangeItemZOrder(string bsItemID, int nZOrder)
        {
            lock (sync)
            {
                Find(bsItemID).ZOrder = nZOrder;
                items = items.OrderBy(i => i.ZOrder).ToList();
            }
        }

        private Item Find(string id)
        {
            lock (sync)
            {
                return items.FirstOrDefault(i => i.Id == id) ?? throw new COMException($"No item '{id}'.");
            }
        }

        private class Item
        {
            public string Id;
            public string Desc;
            public int ZOrder;
            public bool Shown;
            public CG_ITEM_PROPS Base;
            public CG_TEXT_PROPS Text;
            public readonly Dictionary<string, string> Props = new Dictionary<string, string>();
        }
    }
}
