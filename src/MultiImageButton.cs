/*
 * A Button that tints every Graphic under its target graphic, not only the target.
 * DoStateTransition picks the color for the selection state, and ColorTween cross-fades each
 * cached graphic to it.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/MultiImageButton", 33)]
public class MultiImageButton : Button {

	private Graphic[] m_graphics;
	protected Graphic[] Graphics {
		get {
			if (m_graphics == null) {
				// Cached on first use, so graphics added under the target later are not tinted.
				m_graphics = targetGraphic.transform.GetComponentsInChildren<Graphic>();
			}

			return m_graphics;
		}
	}

	protected override void DoStateTransition(SelectionState state, bool instant) {

		Color tintColor;
		switch (state) {
		case SelectionState.Normal:
			tintColor = colors.normalColor;
			break;
		case SelectionState.Highlighted:
			tintColor = colors.highlightedColor;
			break;
		case SelectionState.Pressed:
			tintColor = colors.pressedColor;
			break;
		case SelectionState.Disabled:
			tintColor = colors.disabledColor;
			break;
		default:
			tintColor = Color.black;
			break;
		}

		if (gameObject.activeInHierarchy) {
			switch (transition) {
			case Transition.ColorTint:
				ColorTween (tintColor * colors.colorMultiplier, instant);
				break;
			// Any transition other than ColorTint throws here, but only while the object is active
			// in the hierarchy.
			default:
				throw new System.NotSupportedException ();
			}
		}


	}
	void ColorTween(Color targetColor, bool instant) {
		if (targetGraphic == null) {
			return;
		}

		foreach (var graphic in Graphics) {
			// With instant set, the fade length is zero. The last two arguments ignore time scale
			// and fade alpha as well.
			graphic.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
		}
	}
}
