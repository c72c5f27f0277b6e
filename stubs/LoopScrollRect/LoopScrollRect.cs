// Replacement of LoopScrollRect: scroll lists whose cells are taken from an EasyObjectPool and filled by index.
using MarchingBytes;
using UnityEngine.UI;

// In namespace UnityEngine: some subclasses (src/PanelShopItem.cs, src/PanelHeroItem.cs) import only UnityEngine.
namespace UnityEngine
{
    /// <summary>Every cell from the start index to totalCount-1 is made at once (nothing to cull: nothing is drawn).</summary>
    public abstract class LoopScrollRect : ScrollRect
    {
        public EasyObjectPool prefabPool;
        public string prefabPoolName;
        public int totalCount;
        public float verticalNormalizedPosition { get; set; } = 1f;

        /// <summary>Gives every pooled cell under content back to the pool; the list is then empty.</summary>
        public void ClearCells()
        {
            ReturnCells();
            totalCount = 0;
        }

        /// <summary>Returns the current cells, then makes the cells for indexes offset..totalCount-1 in order.</summary>
        public void RefillCells(int offset = 0)
        {
            ReturnCells();
            for (int i = offset; i < totalCount; i++) InstantiateNextItem(i);
        }

        void ReturnCells()
        {
            if (content == null || prefabPool == null) return;
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                GameObject cell = content.GetChild(i).gameObject;
                if (cell.GetComponent<PoolObject>() != null) prefabPool.ReturnObjectToPool(cell);
            }
        }

        /// <summary>A cell from prefabPool (prefabPoolName), put under content and sent "ScrollCellIndex" with its index.</summary>
        protected virtual RectTransform InstantiateNextItem(int itemIdx)
        {
            GameObject cell = prefabPool.GetObjectFromPool(prefabPoolName);
            if (cell == null) return null;
            var rect = (RectTransform)cell.transform;
            rect.SetParent(content, false);
            cell.SendMessage("ScrollCellIndex", itemIdx, SendMessageOptions.DontRequireReceiver);
            return rect;
        }
    }

    public class LoopVerticalScrollRect : LoopScrollRect { }

    public class LoopHorizontalScrollRect : LoopScrollRect { }
}
