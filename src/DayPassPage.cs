/*
 * Builds a page that, when shown, pops a message, resets two per-account PlayerPrefs and records
 * the current server day so DayPast can tell when the day has rolled over. Show calls SetupTasks
 * and then builds a panel under the parent page's panel. A queue of actions is meant to run one at
 * a time: each finished request calls OnTaskFinished, which dequeues the next. When the queue is
 * empty, it records the day again and shows a finish box after 0.35 s. Hide destroys the panel and
 * drops the references.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;
using DateTime = System.DateTimeOffset;

public class DayPassPage : UIPageManager.UIPage {
    public override string Name {
        get {
            return "DayPassPage";
        }
    }
    public override UIPanel PagePanel {
        get {
            return panel.GetComponent<UIPanel>();
        }
    }

    private GameObject panel;
    private GameObject contents;

    private UIPageManager manager;
    private Queue<Action> updateTasks;

    private static int debug_value;
    private static bool debug = false;
    public static bool Debug {
        get {
            return false;
        }
    }

    /// <summary>
    /// The server date stored by ResetCurrentDay, which DayPast compares with the current server
    /// time.
    /// </summary>
    private static DateTime currentDay;
    public static void ResetCurrentDay() { currentDay = ServerTime.Now.Date; }
    public static bool DayPast {
        get {
            // In debug mode, each read alternates false, true, false, and so on, since the counter
            // starts at 0.
            if (debug)
                return debug_value++ % 2 > 0;

            var realDay = ServerTime.Now;
            // Compares year and day of year, so any date change counts as a new day, including
            // across a year boundary.
            return currentDay.Year != realDay.Year || currentDay.DayOfYear != realDay.DayOfYear;
        }
    }

    public override void Initialize(UIPageManager manager) {
        this.manager = manager;
    }

    public override void Show(UIPageManager.UIPage p) {
        SetupTasks();
        SetupUIWidgets(p.PagePanel.gameObject);
    }
    public override void Hide() {
        UnityEngine.Object.DestroyImmediate(panel);
        CleanUp();
    }

    private void SetupUIWidgets(GameObject parent) {
        // Returns early if contents already exist, so repeated Show calls don't duplicate widgets;
        // an existing panel is reused.
        if (contents != null)
            return;

        if (panel == null) {
            panel = NGUITools.AddChild(parent);
            panel.name = "DayPassPagePanel";
            panel.AddComponent<UIPanel>();
        }

        contents = NGUITools.AddChild(panel);
        contents.name = "DayPassPagePanelContents";
        contents.transform.localPosition = Vector3.zero;

        SetupMain();
    }
    private void SetupMain() {
        CDaemon<CUIManager>.Instance.UIMessage(null, CommonData.Instance.uiContentTable.FindString(66), CommonData.Instance.uiContentTable.FindString(240), base.gameObject, string.Empty);

        // reset player prefs
        PlayerPrefs.SetInt(Game.GameApp.Instance.SelfData.AccountID + "ShareGiftPerDay", 10);
        // Both keys are prefixed with the account ID, so each account on the device is reset
        // separately.
        PlayerPrefs.SetString(Game.GameApp.Instance.SelfData.AccountID + "ShareIdolID", string.Empty);

        ResetCurrentDay();
        SetupTasks();
    }

    private void SetupTasks() {
        var msg_handler = Game.GameApp.Instance.MsgHandler;

        // The queue is rebuilt on every call and starts empty, so the first OnTaskFinished goes
        // straight to the finish branch.
        updateTasks = new Queue<Action>(new Action[]{
	    });
    }
    /// <summary>
    /// Returns false once the queue is drained, and OnTaskFinished uses that to detect the end. It
    /// needs SetupTasks to have run.
    /// </summary>
    private bool ExecuteTask() {
        if (updateTasks.Count > 0) {
            var task = updateTasks.Dequeue();
            task();
            return true;
        }
        return false;
    }
    private void OnTaskFinished(WebMsg msg) {
        if (!ExecuteTask()) {
            ResetCurrentDay();
            Invoke("ShowFinishBox", 0.35f);
        }
    }
    private void ShowFinishBox() {
        CDaemon<CUIManager>.Instance.UIMessage(null, "提示", "更新", base.gameObject, string.Empty);
    }

    /// <summary>
    /// Destroys only the contents and keeps the panel, so the next SetupUIWidgets rebuilds contents
    /// inside it.
    /// </summary>
    private void FakeHiding() {
        Destroy(contents);
        contents = null;

        updateTasks.Clear();
        updateTasks = null;
    }
    /// <summary>
    /// Hide destroys the panel before this runs, so only the references need clearing here; it
    /// expects the queue to exist.
    /// </summary>
    private void CleanUp() {
        panel = null;
        contents = null;

        updateTasks.Clear();
        updateTasks = null;
    }
    private void OnDestory() {
        panel = null;
        contents = null;
        manager = null;

        updateTasks.Clear();
        updateTasks = null;
    }
}
