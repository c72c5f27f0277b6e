using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the scroll lists that build their items from data: the items go under gridLayout, and
/// scrollContent is the content that scrollRect moves. Subclasses make one item for a model and fill it.
/// </summary>
public class DynamicScrollView : MonoBehaviour
{
	public GridLayoutGroup gridLayout;
	public RectTransform scrollContent;
	public LoopVerticalScrollRect scrollRect;

	protected virtual void InitializeNewItem<T>(T model)
	{
	}

	protected virtual void InitializeNewItem2<T>(T model)
	{
	}

	protected virtual void SetValueItem2<T>(T model, GameObject item)
	{
	}
}
