using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds the game's first scene, as Unity would load it: the UI root with its camera, anchor
    /// and root panel, a second UI root for dialogs, the page manager, the download manager, the
    /// asset model, the notification controller, the voice preloader, and Main with the settings.
    /// Main comes last, so that its Awake finds everything else in place.
    /// </summary>
    public static class Scene
    {
        public static global::Main Build(Settings settings)
        {
            if (settings.PersistentPath != null)
                Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", settings.PersistentPath);

            UIPanel rootPanel = BuildUIRoot("UI Root (2D)", 0);
            UIPanel gui2Panel = BuildUIRoot("UI Root (2D)_2", LayerMask.NameToLayer("GUI2"));
            rootPanel.transform.parent.parent.gameObject.AddComponent<AudioListener>();

            GameObject particleCamera = new GameObject("ParticleCamera");
            particleCamera.AddComponent<Camera>();

            GameObject loading = new GameObject("Loading");
            loading.transform.parent = rootPanel.transform;
            loading.SetActive(false);

            new GameObject("DownloadManager").AddComponent<DownloadAgent>();

            AssetModel assetModel = new GameObject("AssetModel").AddComponent<AssetModel>();
            assetModel.animationNames = new List<string>();
            assetModel.characterNames = new List<string>();
            assetModel.prefabNames = new List<string>();
            assetModel.weaponNames = new List<string>();
            assetModel.soundNames = new List<string>();

            new GameObject("LocalNotificationController").AddComponent<LocalNotificationController>();
            new GameObject("VoiceAssetPreLoader").AddComponent<VoiceAssetPreLoader>();

            // An inactive object gets no Awake until it is activated, as when Unity loads a scene:
            // the settings are in place before Main.Awake reads them.
            GameObject mainObject = new GameObject("Main");
            mainObject.SetActive(false);
            UIPageManager pageManager = mainObject.AddComponent<UIPageManager>();
            pageManager.GUI2Panel = gui2Panel.gameObject;
            pageManager.ParticleCamera = particleCamera;
            pageManager.LoadingObj = loading;

            global::Main main = mainObject.AddComponent<global::Main>();
            main.Mode = settings.Mode;
            main.Platform = Game.PlatformKind.GooglePlay;
            main.GameURL = settings.GameURL;
            main.AssetURL = settings.GetAssetURL();
            main.PortalURL = settings.PortalURL;
            main.PortalEnable = settings.PortalEnable;
            main.BundleSwitch = settings.BundleSwitch;
            main.IsAssetBundleEnabled = false;
            main.MailSwitch = settings.MailSwitch;
            main.Flags = settings.Flags.ToArray();
            main.PageManager = pageManager;
            main.RootPanel = rootPanel;
            mainObject.SetActive(true);
            return main;
        }

        // name → Camera (Camera, UICamera) → Anchor (UIAnchor, centre) → Panel (UIPanel).
        static UIPanel BuildUIRoot(string name, int layer)
        {
            GameObject root = new GameObject(name);
            root.layer = layer;
            root.AddComponent<UIRoot>();

            GameObject camera = new GameObject("Camera");
            camera.layer = layer;
            camera.transform.parent = root.transform;
            camera.AddComponent<Camera>();
            camera.AddComponent<UICamera>();

            GameObject anchor = new GameObject("Anchor");
            anchor.layer = layer;
            anchor.transform.parent = camera.transform;
            anchor.AddComponent<UIAnchor>().side = UIAnchor.Side.Center;

            GameObject panel = new GameObject("Panel");
            panel.layer = layer;
            panel.transform.parent = anchor.transform;
            return panel.AddComponent<UIPanel>();
        }
    }
}
