/*
 * Switches between screens derived from View so that one is shown at a time. A shown view can be
 * pushed onto a history stack so ShowLast can return to it. Start initialises and hides every
 * listed view, then shows startingView. The static methods go through s_Instance, set in Awake, so
 * the manager must have woken before they are called.
 */
using System.Collections.Generic;
using UnityEngine;
using BelveNo.Utils;

public abstract class View : MonoBehaviour
{
    public abstract void Initialize();

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }
}

public class ViewManager : Singleton<ViewManager>
{
    private static ViewManager s_Instance;

    public View startingView;

    [SerializeField]
    private View[] _Views;
    private View _CurrentView;
    private readonly Stack<View> _History = new Stack<View>();

    private void Awake()
    {
        s_Instance = this;
    }

    private void Start()
    {
        // Every view is initialised before any is shown, so a view's Initialize can still change
        // startingView.
        for (int i = 0; i < _Views.Length; i++)
        {
            _Views[i].Initialize();
            _Views[i].Hide();
        }

        if (startingView != null)
        {
            Show(startingView);
        }
    }

    public static T Getview<T>() where T : View
    {
        for (int i = 0; i < s_Instance._Views.Length; i++)
        {
            // Returns the first view assignable to T, or null if there is none.
            T view = s_Instance._Views[i] as T;

            if (view != null)
            {
                return view;
            }
        }

        return null;
    }

    public static void Show<T>(bool pRemember = true) where T : View
    {
        for (int i = 0; i < s_Instance._Views.Length; i++)
        {
            // Each match is shown in turn, so if several views are T the last one ends up current;
            // showing the current view's own type pushes it and shows it again.
            if (s_Instance._Views[i] is T)
            {
                if (s_Instance._CurrentView != null)
                {
                    // ShowLast passes false so that going back does not grow the history.
                    if (pRemember)
                    {
                        s_Instance._History.Push(s_Instance._CurrentView);
                    }
                    s_Instance._CurrentView.Hide();
                }

                s_Instance._Views[i].Show();
                s_Instance._CurrentView = s_Instance._Views[i];
            }
        }
    }

    public static void Show(View pView, bool pRemember = true)
    {
        if (s_Instance._CurrentView != null)
        {
            if (pRemember)
            {
                s_Instance._History.Push(s_Instance._CurrentView);
            }
            s_Instance._CurrentView.Hide();
        }

        pView.Show();
        s_Instance._CurrentView = pView;
    }

    public static void ShowLast()
    {
        // With an empty history nothing changes.
        if (s_Instance._History.Count > 0)
        {
            Show(s_Instance._History.Pop(), false);
        }
    }
}
