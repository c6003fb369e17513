/*
 * Runs the lifecycle of a modal dialog instantiated from a Resources prefab. Create loads the
 * prefab and calls Setup, and Open raises the dialog's input priority and camera depth, then after
 * a few frames makes it interactive and plays the open animation. Confirm or Cancel records a
 * reason and calls Close, which gives back the priority and depth and plays the close animation.
 * The end of that animation calls EndDialog, which destroys or hides the dialog. Static stacks
 * shared by all dialogs keep each newly opened one above the others in input and rendering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class Dialog : MonoBehaviour
{
    public event Action OnOpen;
    public event Action OnClose;
    public event Action OnEndOpenAnimation;
    public event Action OnBeforeDestroy;
    public event Action OnConfirm;
    public event Action OnCancel;
    public event Action OnEndAnimationAfterConfirm;
    public event Action OnEndAnimationAfterCancel;

    /// <summary>
    /// Interactivity is the raycaster's enabled flag; while it is off the dialog's canvas gets no
    /// pointer events, and Confirm and Cancel return early.
    /// </summary>
    protected virtual bool IsInteractive
    {
        get
        {
            return raycaster.enabled;
        }

        set
        {
            if (raycaster.enabled != value)
                raycaster.enabled = value;
        }
    }
    public bool DestroyOnEnd { get; set; } = true;

    /// <summary>
    /// Shared by all dialogs. Each list starts with its base value, so reading the last element
    /// after a removal has an entry to fall back to.
    /// </summary>
    private static float GlobalCameraDepth = 50;
    private static List<float> GlobalCameraDepths = new List<float>() { GlobalCameraDepth };
    private static int GlobalContextPriority = 10000;
    private static List<int> GlobalContextPriorities = new List<int>() { GlobalContextPriority };

    [Header("Dialog Base")]
    [SerializeField]
    public Transform DialogTransform;
    [SerializeField]
    public EventTrigger ClickBlocker;
    [Space]
    [SerializeField]
    protected Button ConfirmButton;
    [SerializeField]
    protected Button CancelButton;
    [Space]
    [SerializeField]
    protected Canvas canvas;
    [SerializeField]
    protected Camera dialogCamera;
    [SerializeField]
    protected List<Camera> extraCameras;
    [SerializeField]
    protected BaseRaycaster raycaster;
    [SerializeField]
    protected DialogAnimation dialogAnimation;
    [SerializeField]
    protected InputContextComponent inputContext;

    /// <summary>
    /// isShowing makes repeated Open or Close calls return early; the two destroy flags stop
    /// Destroy and OnDestroy from running each other twice.
    /// </summary>
    private bool isShowing;
    private bool isDoingManualDestroy = false;
    private bool isDoingUnityDestroy = false;
    private Coroutine delayOpenCoroutine;
    private DialogCompletionReason completionReason;

    protected static Dialog Create(string prefabPath, Action onConfirm = null, Action onCancel = null, bool doAutoAnimate = true, int nFramesToWait = 1)
    {
        var dialog = Instantiate<Dialog>(Resources.Load<Dialog>(prefabPath));

        dialog.Setup(onConfirm, onCancel, doAutoAnimate, nFramesToWait);

        return dialog;
    }

    private void Setup(Action onConfirm, Action onCancel, bool doAutoAnimate, int nFramesToWait)
    {
        OnConfirm = onConfirm;
        OnCancel = onCancel;

        if (ConfirmButton != null)
            ConfirmButton.onClick.AddListener(Confirm);
        if (CancelButton != null)
            CancelButton.onClick.AddListener(Cancel);

        // Submit or a click on the blocker behind the dialog counts as Cancel.
        if (ClickBlocker != null)
        {
            ClickBlocker.AddListener(EventTriggerType.Submit, ev => Cancel());
            ClickBlocker.AddListener(EventTriggerType.PointerClick, ev => Cancel());
        }

        // The close animation's end is what finishes the dialog, through EndDialog.
        if (dialogAnimation != null)
            dialogAnimation.SetupAnimations(() => OnEndOpenAnimation?.Invoke(), EndDialog);

        if (doAutoAnimate)
            Open(nFramesToWait);
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void OnDisable()
    {
    }

    protected virtual void OnDestroy()
    {
        // Setting this first lets Destroy skip Destroy(gameObject) on an object Unity is already
        // destroying; if a manual Destroy started this, its cleanup has already run.
        isDoingUnityDestroy = true;
        if (!isDoingManualDestroy) Destroy();
    }

    public void Open(int nFramesToWait = 0, bool isInstant = false)
    {
        if (isShowing)
            return;

        isShowing = true;
        // Priority and depth are raised at once, before the frame wait, so the dialog is above
        // earlier dialogs immediately.
        IncreaseGlobalContextPriority();
        IncreaseGlobalCameraDepth();
        completionReason = DialogCompletionReason.None;

        // The object must be active before StartCoroutine, since Unity cannot start a coroutine on
        // an inactive GameObject.
        SetActive(true);

        delayOpenCoroutine = StartCoroutine(DelayOpen(nFramesToWait, isInstant));
    }

    private IEnumerator DelayOpen(int nFramesToWait, bool isInstant)
    {
        // Yields once per frame. With the default of 1 from Create, the check sees 1 and yields,
        // then sees 0 and stops.
        while (nFramesToWait-- > 0)
            yield return null;

        // Only now can clicks reach Confirm or Cancel, so input during the wait is ignored.
        IsInteractive = true;

        if (dialogAnimation != null)
            dialogAnimation.PlayOpen(isInstant);
        else
            OnEndOpenAnimation?.Invoke();

        OnOpen?.Invoke();
        delayOpenCoroutine = null;
    }

    public void Close(bool isInstant = false)
    {
        if (!isShowing)
            return;

        isShowing = false;
        DecreaseGlobalContextPriority();
        DecreaseGlobalCameraDepth();
        // A dialog closed during the frame wait never becomes interactive and never raises OnOpen.
        this.StopAndNullCoroutine(ref delayOpenCoroutine);

        IsInteractive = false;

        // Without an animation EndDialog runs here, so OnClose fires after the dialog has already
        // been destroyed or hidden.
        if (dialogAnimation != null)
            dialogAnimation.PlayClose(isInstant);
        else
            EndDialog();

        OnClose?.Invoke();
    }

    /// <summary>
    /// Reentrant calls return early. A dialog destroyed while showing gives back its input priority
    /// and camera depth.
    /// </summary>
    public void Destroy()
    {
        if (isDoingManualDestroy) return;

        isDoingManualDestroy = true;
        OnBeforeDestroy?.Invoke();

        if (isShowing)
        {
            DecreaseGlobalContextPriority();
            DecreaseGlobalCameraDepth();
            isShowing = false;
        }

        if (!isDoingUnityDestroy)
            Destroy(gameObject);
    }

    public virtual void Confirm()
    {
        if (!IsInteractive)
            return;

        // The reason is stored before Close so EndDialog can raise the matching after-animation
        // event; Close turns off interaction, so a second click returns early.
        completionReason = DialogCompletionReason.Confirm;
        Close();
        // OnConfirm runs after Close; with no animation, OnEndAnimationAfterConfirm has already
        // fired by then.
        OnConfirm?.Invoke();
    }

    public virtual void Cancel()
    {
        if (!IsInteractive)
            return;

        completionReason = DialogCompletionReason.Cancel;
        Close();
        OnCancel?.Invoke();
    }

    protected void CallOnConfirm()
    {
        OnConfirm?.Invoke();
    }

    protected void CallOnCancel()
    {
        OnCancel?.Invoke();
    }

    protected virtual void SetActive(bool active)
    {
        if (gameObject.activeSelf != active)
            gameObject.SetActive(active);
    }

    /// <summary>
    /// Runs when the close animation finishes, or on Close for a dialog without one. It destroys or
    /// hides the dialog and then reports why it ended.
    /// </summary>
    private void EndDialog()
    {
        if (DestroyOnEnd)
            Destroy();
        else
            SetActive(false);

        if (completionReason == DialogCompletionReason.Confirm)
            OnEndAnimationAfterConfirm?.Invoke();
        else if (completionReason == DialogCompletionReason.Cancel)
            OnEndAnimationAfterCancel?.Invoke();
    }

    private void IncreaseGlobalContextPriority()
    {
        // Example: from the base 10000, a first dialog gets 10001 and a second 10002, and the list
        // reads 10000, 10001, 10002.
        GlobalContextPriority++;
        GlobalContextPriorities.Add(GlobalContextPriority);
        inputContext.Context.Priority = GlobalContextPriority;
        inputContext.Enable();
    }

    private void DecreaseGlobalContextPriority()
    {
        inputContext.Disable();
        // Removes this dialog's own value wherever it sits and falls back to the last remaining
        // entry, so closing the first of two open dialogs leaves the counter at 10002 and the next
        // dialog gets 10003.
        GlobalContextPriorities.Remove(inputContext.Context.Priority);
        GlobalContextPriority = GlobalContextPriorities[GlobalContextPriorities.Count - 1];
    }

    private void IncreaseGlobalCameraDepth()
    {
        // Without extra cameras only the dialog camera moves: from the base 50 it gets 51.
        if (extraCameras.Count == 0)
        {
            GlobalCameraDepth++;
            dialogCamera.depth = GlobalCameraDepth;
        }
        else
        {
            // The dialog camera joins the extra cameras only while they are sorted by current
            // depth and renumbered consecutively, which keeps their relative order; with two
            // extras the three get 51, 52 and 53, and only 53 is recorded.
            extraCameras.Add(dialogCamera);

            extraCameras.Sort((a, b) => a.depth.CompareTo(b.depth));

            foreach (Camera cam in extraCameras)
            {
                GlobalCameraDepth++;
                cam.depth = GlobalCameraDepth;
            }

            extraCameras.Remove(dialogCamera);
        }

        GlobalCameraDepths.Add(GlobalCameraDepth);
    }

    private void DecreaseGlobalCameraDepth()
    {
        // The recorded entry was the highest depth among this dialog's cameras, so it is found
        // again as the maximum over the dialog camera and its extras.
        float depthToRemove = dialogCamera.depth;

        if (extraCameras.Count > 0)
        {
            foreach (Camera cam in extraCameras)
                if (depthToRemove < cam.depth)
                    depthToRemove = cam.depth;
        }

        GlobalCameraDepths.Remove(depthToRemove);

        GlobalCameraDepth = GlobalCameraDepths[GlobalCameraDepths.Count - 1];
    }
}
