/*
 * Wraps an IMGUI window with close, collapse and full-height buttons, keeps it on screen, and
 * draws caller content inside a scroll view. OnGUI runs on each GUI pass and hands WindowConstruct
 * to GUI.Window. WindowConstruct nudges the window back on screen, handles the title-bar buttons
 * and calls the content callback with the window id. The Opened setter resizes the window through
 * OnOpenedChanged, so the buttons change the height just by setting Opened.
 */
using System;
using UnityEngine;

public class GUIWindow {
    public int _id;

    public Rect _initRect;

    public Rect _winRect;
    public Action<int> _func;
    public string _title = "Unnamed";

    private static float s_WindowLerp = 0.5f;
    private static Rect s_ClosedRect = new Rect(0, 0, 100, 40);
    private bool _heightToScreen;
    private bool m_ExpandedToHeight = false;

    public bool _opened = true;
    public bool Opened {
        get { return _opened; }
        set {
            if (_opened != value) {
                _opened = value;
                OnOpenedChanged();
            }
        }
    }

    public bool _show;

    private bool m_ready = false;
    private Vector2 m_ScrollPos = Vector2.zero;

    public GUIWindow(int id, Rect rect, Action<int> func, string title, bool show, bool opened, bool heightMaximizable) {
        _id = id;
        _winRect = _initRect = rect;
        _func = func;
        _title = title;
        _show = show;
        // Runs after _winRect is set. A window created closed starts at the collapsed height of
        // 40, while one created open keeps its rect, because _opened already defaults to true.
        Opened = opened;
        _heightToScreen = heightMaximizable;

        m_ready = true;
    }

    public void OnGUI() {
        if (!m_ready) {
            return;
        }
        if (!_show) {
            return;
        }

        _winRect = GUI.Window(_id, _winRect, WindowConstruct, _title);
    }

    void WindowConstruct(int id) {
        // Each pass moves an off-screen edge halfway back, so an x of -100 becomes -50, then -25,
        // and approaches 0 over later passes.
        if (_winRect.x < 0) {
            _winRect.x = Mathf.Lerp(_winRect.x, 0, s_WindowLerp);
        }
        if (_winRect.y < 0) {
            _winRect.y = Mathf.Lerp(_winRect.y, 0, s_WindowLerp);
        }
        if (Screen.width - _winRect.width < _winRect.x) {
            _winRect.x = Mathf.Lerp(_winRect.x, Screen.width - _winRect.width, s_WindowLerp);
        }
        if (Screen.height - _winRect.height < _winRect.y) {
            _winRect.y = Mathf.Lerp(_winRect.y, Screen.height - _winRect.height, s_WindowLerp);
        }

        if (GUI.Button(new Rect(0, 0, 20, 20), "X")) {
            _show = false;
        }
        if (Opened && GUI.Button(new Rect(_winRect.width - 20, 0, 20, 20), "_")) {
            Opened = false;
        } else if (!Opened && GUI.Button(new Rect(_winRect.width - 20, 0, 20, 20), "O")) {
            Opened = true;
        }

        if (_heightToScreen) {
            if (!m_ExpandedToHeight && GUI.Button(new Rect(_winRect.width - 40, 0, 20, 20), "H")) {
                // Opened is set before the height, so a collapsed window first restores its
                // initial height and then has it overridden with the screen height.
                Opened = true;
                _winRect.height = Screen.height;
                m_ExpandedToHeight = true;
            } else if (m_ExpandedToHeight && GUI.Button(new Rect(_winRect.width - 40, 0, 20, 20), "N")) {
                Opened = true;
                _winRect.height = _initRect.height;
                m_ExpandedToHeight = false;
            }
        }

        // The drag strip is the top 20 pixels, minus the rightmost 20 where the collapse button
        // sits.
        GUI.DragWindow(new Rect(0, 0, _winRect.width - 20, 20));

        if (_opened) {
            m_ScrollPos = GUILayout.BeginScrollView(m_ScrollPos);
            _func(id);
            GUILayout.EndScrollView();
        }
    }

    void OnOpenedChanged() {
        if (_opened) {
            _winRect.height = _initRect.height;
        } else {
            _winRect.height = s_ClosedRect.height;
        }
    }
}
