/*
 * Manages the game's UI panels and a short click lock on its interactables. Panels are looked up
 * by name with a "Panel" prefix, and when one is missing its prefab is loaded from Resources under
 * "UI/", instantiated and parented to the canvas. The text, alpha, slider and image helpers all
 * fetch the panel through GetPanel and then fetch the named element from it. Clicks are locked
 * through BlockInteractables, and FixedUpdate lifts the lock once interval seconds have passed.
 * Only the instance that RaceAnywhere.Instance.UI points at is kept: any other instance hands its
 * panels over to it. Init must run before Begin or any call that creates a panel, because canvas
 * is only assigned in Init.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using System.Collections;
using Happy.Feedback_;


namespace SYNEVO
{
    public class UIController : MonoBehaviour
    {

        #region Properties

        #region Public

        /// <summary>
        /// Panel names that should be loaded on start of the UIController.
        /// </summary>
        [Tooltip("Panel names that should be loaded on start of the UIController.")]
        public List<string> panelsLoadOnStart = new List<string>(0);

        /// <summary>
        /// Panels that are currently used / managed by the UIController. You may put custom / static Panels here.
        /// </summary>
        [Tooltip("Panels that are currently used / managed by the UIController. You may put custom / static Panels here.")]
        public List<UIPanel> panels = new List<UIPanel>(0);

        /// <summary>
        /// Defines if the interactables, like buttons, are clickable or not!
        /// Changes lead to triggering the OnLockChange action.
        /// </summary>
        public bool mayClickInteract
        {
            get;
            // Only BlockInteractables and UnblockInteractables change this, so every change also
            // raises OnLockChange.
            protected set;
        }

        /// <summary>
        /// Defines if the interactables were blocked manually, so the click timer won't unblock them.
        /// </summary>
        public bool blockManually
        {
            get;
            // While true, UpdateClickTimer keeps adding time but never lifts the lock, so only an
            // explicit UnblockInteractables clears it.
            set;
        }

        #endregion

        #region Private

        private UIPanel crtPanel;

        private Canvas canvas;

        /// <summary>
        /// Holds panel names with the current active panel on top. Callers push and pop the names;
        /// RemovePanel pops the top when it matches the combined "Panel{name}" form.
        /// </summary>
        private Stack<string> mActivePanelStack = new Stack<string>();

        #endregion

        #endregion



        #region Event Handling

        /// <summary>
        /// Event handler for: OnLockChange;
        /// This event get called, whenever the lock state changes.
        /// The parameter contains the locked state:
        /// isLocked == true => the UI is locked,
        /// isLocked == false => the UI is unlocked.
        /// </summary>
        public Action<bool> OnLockChange;
        /// <summary>
        /// Locks clicks and tells listeners the new state, which is the negation of
        /// mayClickInteract. The timer is not reset here, so it continues from the value it already
        /// holds.
        /// </summary>
        public void BlockInteractables()
        {
            mayClickInteract = false;
            if (OnLockChange != null)
            {
                OnLockChange(!mayClickInteract);
            }
        }
        /// <summary>
        /// Lifts the lock and raises OnLockChange with false, meaning unlocked.
        /// </summary>
        public void UnblockInteractables()
        {
            mayClickInteract = true;
            // However it is lifted, the next lock counts its interval from zero.
            time = 0;
            if (OnLockChange != null)
            {
                OnLockChange(!mayClickInteract);
            }
        }

        /// <summary>
        /// Will make sure, that there is only one instance alive.
        /// Newer instances hand their panels over to the existing one and get destroyed.
        /// </summary>
        private void OnEnable()
        {
            // This runs on every enable, not just on creation, so each enable starts unlocked and
            // clears any manual block.
            UnblockInteractables();
            blockManually = false;

            if (RaceAnywhere.Instance != null)
            {
                if (RaceAnywhere.Instance.UI != null)
                {
                    // Another controller is already the shared one. Its panel list takes this
                    // instance's panels, and their transforms move under its transform with local
                    // layout kept, because worldPositionStays is false.
                    if (RaceAnywhere.Instance.UI != this)
                    {
                        Debug.Log(string.Format("Will give my children to the master, all heil the master (uiController)!", gameObject.name));

                        RaceAnywhere.Instance.UI.panels.AddRange(this.panels);

                        foreach (var panel in panels)
                        {
                            panel.transform.SetParent(RaceAnywhere.Instance.UI.transform, false);
                        }

                        // Unity destroys the object at the end of the frame, after the panels have
                        // been reparented away from it.
                        Destroy(gameObject);
                    }
                    else
                        DontDestroyOnLoad(gameObject);
                }
                else
                    DontDestroyOnLoad(gameObject);
            }
            else
                DontDestroyOnLoad(gameObject);
        }

        #endregion



        #region Unity Functions

        /// <summary>
        /// Will update the timer, that is consumed to unblock the interactables.
        /// </summary>
        private void FixedUpdate()
        {
            // Time.deltaTime read inside FixedUpdate is the fixed step, so the timer advances in
            // physics steps. With a 0.02 s step and interval 0.2, the lock lifts after about ten
            // steps.
            UpdateClickTimer();
        }

        /// <summary>
        /// The number of seconds a lock lasts before the timer lifts it.
        /// </summary>
        public float interval = 0.2f;

        /// <summary>
        /// Seconds gathered since the lock began. It is reset to zero whenever the lock lifts.
        /// </summary>
        private float time;

        /// <summary>
        /// Unblocks the interactables once the interval has passed, unless they were blocked manually.
        /// </summary>
        private void UpdateClickTimer()
        {
            // The lock state is read from the shared controller, and unlocking also goes to it.
            // The time, interval and blockManually used here, though, belong to this instance.
            if (RaceAnywhere.Instance.UI.mayClickInteract)
                return;

            time += Time.deltaTime;
            if (interval <= time && !blockManually)
            {
                RaceAnywhere.Instance.UI.UnblockInteractables();
                // Time is reset after an unlock, so the next lock starts counting from zero.
                time = 0;
            }
        }

        #endregion



        #region Interface Stuffs

        /// <summary>
        /// Caches the Canvas on this GameObject, which AddPanel later uses as the parent. It also
        /// makes sure an EventSystem exists, since uGUI gets no input without one. Returns this so
        /// calls can be chained into Begin.
        /// </summary>
        public UIController Init()
        {
            Debug.Log("UIController.Init()");
            canvas = GetComponent<Canvas>();

            EventSystem evtSystem = GameObject.FindObjectOfType<EventSystem>();

            if (evtSystem == null)
            {
                Debug.LogWarning("Didn't find EventSystem, creating one.");
                Factory.CreateEventSystem();
            }

            return this;
        }

        /// <summary>
        /// Creates and shows each panel listed in panelsLoadOnStart, in list order.
        /// </summary>
        public UIController Begin()
        {
            Debug.Log("UIController.Begin()");

            foreach (string panelName in panelsLoadOnStart)
            {
                GetPanel(panelName);
            }

            return this;
        }

        public void Run(float dTime)
        {
        }
        public UIController Finish(Action callback)
        {
            Debug.Log(string.Format("UIController.Finish( {0} )", callback));

            return this;
        }
        public UIController Cleanup(Action<bool> callback)
        {
            Debug.Log(string.Format("UIController.Cleanup( {0} )", callback));
            return this;
        }
        public void Dispose(Action<bool> callback)
        {
            Debug.Log(string.Format("UIController.Dispose( {0} )", callback));
        }

        #endregion



        #region Functionality

        #region Panel Controls

        /// <summary>
        /// Returns the panel with the given name, creating and showing it if needed.
        /// </summary>
        public UIPanel GetPanel(string panelName)
        {
            // Creates the panel if it is missing and shows it if it is hidden.
            return GetPanel(panelName, true, true);
        }
        /// <summary>
        /// The two-argument form still creates a missing panel, because addIfNotExistent is true.
        /// Only showing is controlled by the flag, and the Set/Get helpers below pass false for it.
        /// </summary>
        public UIPanel GetPanel(string panelName, bool showIfInvisible)
        {
            return GetPanel(panelName, true, showIfInvisible);
        }
        public UIPanel GetPanel(string panelName, bool addIfNotExistent, bool showIfInvisible)
        {
            UIPanel panel = GetPanelIfExists(panelName);

            string panelCombinedName = string.Format("Panel{0}", panelName);

            if (panel == null && addIfNotExistent)
            {
                // The prefab is loaded from Resources. A null result means no resource had that
                // name, and AddPanel has already logged an error.
                panel = AddPanel(panelName);

                if (panel == null)
                {
                    Debug.LogError(string.Format("UIController.GetPanel( {0} ) DID NOT FOUND PANEL!", panelCombinedName));
                    return null;
                }

                if (showIfInvisible && panel != null)
                {
                    // The check below then runs for the new panel too. It depends on panel.shown,
                    // which UIPanel manages.
                    panel.ShowPanel(panelName);
                }
            }

            if (panel != null)
            {
                // Panels that are already visible are returned untouched. Hidden ones are shown
                // and get the "In" state played on them.
                if (!panel.shown && showIfInvisible)
                {
                    panel.ShowPanel(panelName);
                    panel.PlayStateOnAll("In");
                }
            }


            return panel;
        }
        /// <summary>
        /// Returns the first non-null panel whose name equals "Panel" plus panelName, or null. It
        /// never loads or shows anything.
        /// </summary>
        public UIPanel GetPanelIfExists(string panelName)
        {
            UIPanel panel = null;

            string panelCombinedName = string.Format("Panel{0}", panelName);

            foreach (var crtPanel in panels)
            {
                if (crtPanel == null)
                    continue;

                if (crtPanel.name == panelCombinedName)
                {
                    panel = crtPanel;
                    break;
                }
            }

            return panel;
        }

        private UIPanel AddPanel(string panelName)
        {
            Feedback.Log("UI", "AddPanel {0}", panelName);

            string panelCombinedName = string.Format("Panel{0}", panelName);
            // For "Menu", this loads the prefab at Resources path "UI/PanelMenu".
            UIPanel prefab = Resources.Load<UIPanel>(string.Format("UI/{0}", panelCombinedName));

            if (prefab != null)
            {
                UIPanel panel = GameObject.Instantiate(prefab) as UIPanel;
                // The instance is renamed to drop Unity's "(Clone)" suffix, so that name lookups
                // find it again.
                panel.name = panelCombinedName;

                // With worldPositionStays false, the prefab's RectTransform layout is kept
                // relative to the canvas.
                panel.transform.SetParent(canvas.transform, false);

                panels.Add(panel);

                return panel;
            }

            Debug.LogError(string.Format("UIController.CreatePanel( {0} ) DID NOT FOUND PANEL RESOURCE!", panelCombinedName));

            return null;
        }

        #endregion

        public void SetText(string panelName, string textName, string content)
        {
            // A missing panel is created here but not shown. Null only comes back when no prefab
            // resource exists.
            UIPanel uiPanel = GetPanel(panelName, false);

            if (uiPanel == null)
            {
                Debug.LogError(string.Format("Panel{0} does not exist!", panelName));
                return;
            }

            UnityEngine.UI.Text text = uiPanel.GetGraphic<UnityEngine.UI.Text>(textName);
            if (text == null)
            {
                Debug.LogError(string.Format("{1} in {0} does not exist!", panelName, textName));
                return;
            }

            text.text = content;
        }
        /// <summary>
        /// Keeps the graphic's RGB and replaces only alpha. A missing panel returns without
        /// logging, unlike the other helpers.
        /// </summary>
        public void SetAlpha(string panelName, string graphicName, float alpha)
        {
            UIPanel uiPanel = GetPanel(panelName, false);

            if (uiPanel == null)
            {
                return;
            }

            UnityEngine.UI.Graphic graphic = uiPanel.GetGraphic<UnityEngine.UI.Graphic>(graphicName);
            if (graphic == null)
            {
                Debug.LogError(string.Format("{1} in {0} does not exist!", panelName, graphicName));
                return;
            }

            // Color is a struct, so the whole value is assigned back rather than only its alpha
            // being changed.
            graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, alpha);
        }
        public void SetSliderValue(string panelName, string sliderName, float value)
        {
            UIPanel uiPanel = GetPanel(panelName, false);

            if (uiPanel == null)
            {
                Debug.LogError(string.Format("Panel{0} does not exist!", panelName));
                return;
            }

            // Sliders are looked up through GetSelectable rather than GetGraphic.
            UnityEngine.UI.Slider slider = uiPanel.GetSelectable<UnityEngine.UI.Slider>(sliderName);
            if (slider == null)
            {
                Debug.LogError(string.Format("{1} in {0} does not exist!", panelName, sliderName));
                return;
            }

            Debug.Log(string.Format("Setting alpha of {1} in Panel{0} to {2} .", panelName, sliderName, value));

            slider.value = value;
        }
        public void SetImage(string panelName, string imageName, Texture2D texture)
        {
            UIPanel uiPanel = GetPanel(panelName, false);

            if (uiPanel == null)
            {
                Debug.LogError(string.Format("Panel{0} does not exist!", panelName));
                return;
            }

            UnityEngine.UI.Image image = uiPanel.GetGraphic<UnityEngine.UI.Image>(imageName);
            if (image == null)
            {
                Debug.LogError(string.Format("{1} in {0} does not exist!", panelName, imageName));
                return;
            }

            Debug.Log(string.Format("Replacing texture of {1} in {0}", panelName, imageName));

            // Each call makes a new Sprite that covers the full texture, with its pivot at the
            // center.
            image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
        public void SetImage(string panelName, string imageName, Sprite sprite)
        {
            UIPanel uiPanel = GetPanel(panelName, false);

            if (uiPanel == null)
            {
                Debug.LogError(string.Format("Panel{0} does not exist!", panelName));
                return;
            }

            UnityEngine.UI.Image image = uiPanel.GetGraphic<UnityEngine.UI.Image>(imageName);
            if (image == null)
            {
                Debug.LogError(string.Format("{1} in {0} does not exist!", panelName, imageName));
                return;
            }

            Debug.Log(string.Format("Replacing sprite of {1} in {0}", panelName, imageName));

            image.sprite = sprite;
        }
        /// <summary>
        /// Returns the sprite currently shown by the named Image, or null if the panel or the image
        /// is missing.
        /// </summary>
        public Sprite GetImage(string panelName, string imageName)
        {
            UIPanel uiPanel = GetPanel(panelName, false);

            if (uiPanel == null)
            {
                Debug.LogError(string.Format("Panel{0} does not exist!", panelName));
                return null;
            }

            UnityEngine.UI.Image image = uiPanel.GetGraphic<UnityEngine.UI.Image>(imageName);
            if (image == null)
            {
                Debug.LogError(string.Format("{1} in {0} does not exist!", panelName, imageName));
                return null;
            }

            Debug.Log(string.Format("Replacing texture of {1} in {0}", panelName, imageName));

            return image.sprite;
        }
        public string GetText(string panelName, string textName)
        {
            UIPanel uiPanel = GetPanel(panelName, false);

            if (uiPanel == null)
            {
                Debug.LogError(string.Format("Panel{0} does not exist!", panelName));
                return null;
            }

            UnityEngine.UI.Text text = uiPanel.GetGraphic<UnityEngine.UI.Text>(textName);
            if (text == null)
            {
                Debug.LogError(string.Format("{1} in {0} does not exist!", panelName, textName));
                return null;
            }

            return text.text;
        }

        /// <summary>
        /// Only the first panel with a matching name is removed. The method returns right after
        /// RemoveAt, so the index shift in the list does not matter.
        /// </summary>
        public bool RemovePanel(string panelName)
        {
            string panelCombinedName = string.Format("Panel{0}", panelName);

            for (int i = 0; i < panels.Count; i++)
            {
                if (panels[i] == null)
                    continue;

                if (panels[i].name == panelCombinedName)
                {
                    UIPanel p = panels[i];
                    // MakeInactive runs before the panel is removed and its GameObject destroyed.
                    p.MakeInactive();

                    panels.RemoveAt(i);
                    RaceAnywhere.Destroy(p.gameObject);

                    // The check uses the shared controller's stack and the combined "Panel{name}"
                    // form. A pushed entry only matches if it was pushed in that same form.
                    if (panelCombinedName == RaceAnywhere.Instance.UI.GetActivePanel())
                        RaceAnywhere.Instance.UI.PopActivePanel();

                    return true;
                }
            }

            Debug.LogWarning(string.Format("Couldn't remove {0} .", panelCombinedName));
            return false;
        }


        public void PushActivePanel(string name)
        {
            mActivePanelStack.Push(name);
        }

        public string PopActivePanel()
        {
            // Stack.Pop throws InvalidOperationException on an empty stack. Callers can check with
            // GetActivePanel first.
            return mActivePanelStack.Pop();
        }


        public void ClearActivePanelStack()
        {
            mActivePanelStack.Clear();
        }

        /// <summary>
        /// Returns the top name without removing it, or string.Empty when nothing has been pushed.
        /// </summary>
        public string GetActivePanel()
        {
            if (mActivePanelStack.Count > 0)
                return mActivePanelStack.Peek();

            return string.Empty;
        }

        #endregion
    }
}
