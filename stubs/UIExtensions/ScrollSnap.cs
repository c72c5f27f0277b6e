// Replacement of Unity UI Extensions (UnityEngine.UI.Extensions): paged scroll snaps whose pages are the children of a container, and ScrollRectEx.
using System;

namespace UnityEngine.UI.Extensions
{
    /// <summary>Shared by both snaps: Init lays the container's children out one page apart; changing the page moves the
    /// container so that page is in view, and tells the subclass.</summary>
    public abstract class ScrollSnapBase : MonoBehaviour
    {
        public Transform _screensContainer;
        public int StartingScreen;
        protected int _screens;
        protected int _currentScreen;

        protected abstract Vector3 PageOffset(int page);
        /// <summary>Called on a page change; also at Init (initial true), where only the bullets are updated.</summary>
        protected abstract void OnScreenChanged(bool initial);

        /// <summary>Counts the pages (the container's children now) and shows the starting one.</summary>
        public void Init()
        {
            _screens = _screensContainer.childCount;
            for (int i = 0; i < _screens; i++) _screensContainer.GetChild(i).localPosition = PageOffset(i);
            _currentScreen = Mathf.Clamp(StartingScreen, 0, Math.Max(_screens - 1, 0));
            _screensContainer.localPosition = -PageOffset(_currentScreen);
            OnScreenChanged(true);
        }

        public int CurrentScreen() { return _currentScreen; }
        public void NextScreen() { GoToScreen(_currentScreen + 1); }
        public void PreviousScreen() { GoToScreen(_currentScreen - 1); }
        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex >= _screens || screenIndex == _currentScreen) return;
            _currentScreen = screenIndex;
            _screensContainer.localPosition = -PageOffset(screenIndex);
            OnScreenChanged(false);
        }

        protected Rect PageSize { get { return ((RectTransform)transform).rect; } }
    }

    public class HorizontalScrollSnap : ScrollSnapBase
    {
        /// <summary>One bullet (child) per page; the current page's bullet is drawn opaque, the others half transparent.</summary>
        public GameObject Pagination;

        // Private, as subclasses declare their own Start (which then runs instead of this one, as in Unity).
        void Start() { Init(); }

        protected override Vector3 PageOffset(int page) { return new Vector3(page * PageSize.width, 0f, 0f); }
        protected override void OnScreenChanged(bool initial)
        {
            ChangeBulletsInfo(_currentScreen);
            if (!initial) ChangeNameInfo(_currentScreen);
        }

        protected virtual void ChangeNameInfo(int currentScreen) { }

        protected virtual void ChangeBulletsInfo(int currentScreen)
        {
            if (Pagination == null) return;
            for (int i = 0; i < Pagination.transform.childCount; i++)
            {
                Graphic bullet = Pagination.transform.GetChild(i).GetComponent<Graphic>();
                if (bullet == null) continue;
                Color c = bullet.color;
                c.a = i == currentScreen ? 1f : 0.5f;
                bullet.color = c;
            }
        }
    }

    public class VerticalScrollSnap : ScrollSnapBase
    {
        protected virtual void Start() { Init(); }

        protected override Vector3 PageOffset(int page) { return new Vector3(0f, -page * PageSize.height, 0f); }
        protected override void OnScreenChanged(bool initial) { if (!initial) ChangeNameInfo(); }

        protected virtual void ChangeNameInfo() { }
    }

    /// <summary>A scroll rect the scripts only switch on and off.</summary>
    public class ScrollRectEx : ScrollRect { }
}
