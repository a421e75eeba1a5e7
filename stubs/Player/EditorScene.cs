// Stand-in for the level editor's scene: the host builds its objects with the game's editor classes,
// the references their fields need, and blank placeholder prefabs for the asset catalogue.
using System;
using System.Collections.Generic;
using EvteLio.TXEditor;
using UnityEngine;

namespace Player
{
    public static class EditorScene
    {
        // Asset catalogue prefabs (Resources/Data/Assets/*.xml name them): the scene components and
        // the parts they look up. Each has a box collider so a click in the viewport can pick it.
        static readonly string[] MarkerPrefabs = { "DeployZoneMarker", "ExitZoneMarker", "ActionZoneMarker", "TriggerMarker", "LadderMarker", "SMSpawnpoint", "GSSpawnpoint" };

        static readonly List<GameObject> prefabs = new List<GameObject>();

        [Scene("Editor")]
        public static void Build()
        {
            // Roots are built inactive and switched on in this order, so the managers wake first.
            var roots = new List<GameObject>();

            // The placeholder prefabs and the inspector and dialog prefabs.
            GameObject tileMarker = Prefab("TileMarkerPrefab");
            tileMarker.AddComponent<MeshRenderer>();
            var editors = new Dictionary<string, GameObject>
            {
                { "DeployZoneMarker", SquadsEditorPrefab<DeployZoneCompEditor>("DeployZoneEditor", tileMarker, true) },
                { "ExitZoneMarker", SquadsEditorPrefab<ExitZoneCompEditor>("ExitZoneEditor", tileMarker, false) },
                { "ActionZoneMarker", ZoneEditorPrefab(tileMarker) },
                { "TriggerMarker", TriggerEditorPrefab() },
            };
            var assetPrefabs = new List<GameObject> { AssetPrefab<TileComp>("FloorTile"), DoorPrefab() };
            foreach (string name in MarkerPrefabs)
            {
                assetPrefabs.Add(MarkerPrefab(name, editors.ContainsKey(name) ? editors[name] : null));
            }

            // Managers: scene, selection, undo stack, asset catalogue, dialogs.
            GameObject managers = Root("EditorManagers", roots);
            var sceneManager = managers.AddComponent<SceneManager>();
            sceneManager.IsInGame = false;
            sceneManager.SceneContainer = Root("Scene", roots).transform;
            managers.AddComponent<CommandStack>();
            var selection = managers.AddComponent<SelectionManager>();
            selection.SelectionContainer = Root("SelectionContainer", roots);
            selection.TileMarker = Root("TileMarker", roots);
            var assets = managers.AddComponent<AssetsManager>();
            assets.NormalAssetsPrefabs = assetPrefabs.ToArray();
            assets.SpecialAssetsPrefabs = new GameObject[0];
            var menus = managers.AddComponent<MenuManager>();
            menus.FileBrowserSavePrefab = FileBrowserPrefab("FileBrowserSave");
            menus.FileBrowserLoadPrefab = FileBrowserPrefab("FileBrowserLoad");
            var guiPrefabs = managers.AddComponent<GUIPrefabs>();
            guiPrefabs.LabelPartButtonPrefab = LabelPartButtonPrefab();
            guiPrefabs.ExpressionEditorDialogPrefab = ExpressionEditorPrefab();
            guiPrefabs.VariableSelectorDialogPrefab = VariableSelectorPrefab();
            guiPrefabs.InfoDialogPrefab = InfoDialogPrefab();

            // Viewport camera rig: the container turns and pans, the camera looks down from the zoom height.
            GameObject rig = Root("ViewportContainer", roots);
            GameObject cameraObject = Child(rig, "Main Camera");
            cameraObject.tag = "MainCamera";
            cameraObject.transform.localPosition = new Vector3(0f, 60f, 0f);
            cameraObject.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
            var viewport = rig.AddComponent<ViewportManager>();
            viewport.ViewportCamera = cameraObject.AddComponent<Camera>();
            viewport.SelectionCamera = Child(cameraObject, "SelectionCam").AddComponent<Camera>();
            viewport.Container = rig.transform;
            viewport.GridLines = Child(rig, "GridLines").transform;
            viewport.PanRect = new Rect(-500f, -500f, 1000f, 1000f);

            // The editor's frame: background, side panels, status bar, tool buttons and menu.
            GameObject ui = Root("EditorUI", roots);
            ui.AddComponent<UIRoot>();
            var framework = ui.AddComponent<UIFrameworkManager>();
            framework.AnchorTL = Child(ui, "AnchorTL").AddComponent<UIAnchor>();
            framework.AnchorC = Child(ui, "AnchorC").AddComponent<UIAnchor>();
            GameObject modal = Child(ui, "ModalPreventer");
            framework.ModalPreventer = modal.AddComponent<BoxCollider>();
            modal.AddComponent<ModalPreventer>();
            BuildBackground(Child(ui, "Background"));
            Child(ui, "ToolsInfoText").AddComponent<UILabel>().gameObject.AddComponent<ToolsInfoText>();
            var tools = Child(ui, "ToolButtons").AddComponent<ToolGUIHandler>();
            tools.ShowInspectorButton = Toggle(tools.gameObject, "ShowInspector", tools.gameObject, "OnShowInspectorClick");
            tools.ShowAssetsButton = Toggle(tools.gameObject, "ShowAssets", tools.gameObject, "OnShowAssetsClick");
            tools.PerspectiveViewButton = Toggle(tools.gameObject, "Perspective", tools.gameObject, "OnPerspectiveClick");
            Button(tools.gameObject, "Delete", tools.gameObject, "OnDeleteClick");
            GameObject menu = Child(ui, "Menu");
            Button(menu, "Save", managers, "SaveScene");
            Button(menu, "SaveAs", managers, "OpenSaveSceneAsDialog");
            Button(menu, "Load", managers, "OpenLoadSceneDialog");
            Button(menu, "Undo", managers, "Undo");
            Button(menu, "Redo", managers, "Redo");

            // Made last, so its Start finds the tools info text ready.
            Root("ViewportTools", roots).AddComponent<ViewportToolManager>();

            // Last, so it outlives the inspectors when the scene is unloaded.
            Root("LinkedComponents", roots).AddComponent<DrawLinkedComponents>();

            foreach (GameObject prefab in prefabs)
            {
                Resources.AddAsset((assetPrefabs.Contains(prefab) ? assets.PrefabPath + "/" : "EditorPrefabs/" + prefabs.IndexOf(prefab) + "/") + prefab.name, prefab);
            }
            prefabs.Clear();
            foreach (GameObject root in roots)
            {
                root.SetActive(true);
            }
        }

        static void BuildBackground(GameObject background)
        {
            var bg = background.AddComponent<UIBackground>();
            GameObject frame = Child(Child(background, "TopLeft"), "BackgroundFrame");
            foreach (string name in new[] { "TopPane", "BottomPane", "PanelBack" })
                Child(frame, name).AddComponent<UITiledSprite>();
            foreach (string name in new[] { "TL", "TR", "BL", "BR", "Infobar", "FileInfo" })
                Child(frame, name).AddComponent<UISlicedSprite>();
            Child(frame, "Logo");
            GameObject viewportCollider = Child(frame, "ViewportCollider");
            viewportCollider.AddComponent<BoxCollider>();
            viewportCollider.AddComponent<ViewportCollider>();
            bg.FileInfoText = Child(frame, "FileInfoText").AddComponent<UILabel>();

            GameObject normalUI = Child(background, "Normal UI");
            Child(normalUI, "PanelsAnchor");
            GameObject inspectorPanel = Child(normalUI, "Inspector Panel");
            Child(inspectorPanel, "frame").AddComponent<UISlicedSprite>();
            inspectorPanel.AddComponent<InspectorPanel>();
            GameObject assetsPanel = Child(normalUI, "Assets Panel");
            Child(assetsPanel, "frame").AddComponent<UISlicedSprite>();
            assetsPanel.AddComponent<AssetsPanel>();
            Child(normalUI, "BottomAnchor").AddComponent<UITransform>();
        }

        // ---- Asset prefabs ----

        static GameObject AssetPrefab<T>(string name) where T : Component
        {
            GameObject prefab = Prefab(name);
            prefab.AddComponent<BoxCollider>().size = new Vector3(2f, 0.2f, 2f);
            prefab.AddComponent<T>();
            return prefab;
        }

        static GameObject DoorPrefab()
        {
            GameObject prefab = Prefab("Door");
            prefab.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.4f);
            Child(prefab, "Door01_PS3").AddComponent<MeshRenderer>();
            var door = prefab.AddComponent<DoorComp>();
            door.doorAnimation = prefab.AddComponent<Animation>();
            return prefab;
        }

        static GameObject MarkerPrefab(string name, GameObject editor)
        {
            GameObject prefab = Prefab(name);
            prefab.AddComponent<BoxCollider>().size = new Vector3(2f, 0.2f, 2f);
            Child(Child(prefab, "tform"), "Marker").AddComponent<MeshRenderer>();
            if (name == "GSSpawnpoint")
                Child(prefab, "lurkPosition").AddComponent<MeshRenderer>();
            Type type = typeof(SceneManager).Assembly.GetType(name);
            Component marker = prefab.AddComponent(type);
            var field = type.GetField("EditorPrefab");
            if (field != null)
                field.SetValue(marker, editor);
            return prefab;
        }

        // ---- Inspector prefabs: name bar, open/close arrow, content, bottom line ----

        static GameObject EditorPrefab<T>(string name, out GameObject content) where T : ComponentEditorBase
        {
            GameObject prefab = Prefab(name);
            prefab.AddComponent<UITransform>();
            GameObject compAssets = Child(prefab, "Comp assets");
            Child(Child(compAssets, "OpenCloseBtn"), "Background").AddComponent<UISprite>();
            Child(compAssets, "ComponentName").AddComponent<UILabel>();
            content = Child(prefab, "Content");
            Child(prefab, "HorizontalLine").transform.localPosition = new Vector3(285f, -120f, 0f);
            prefab.AddComponent<T>();
            return prefab;
        }

        static GameObject SquadsEditorPrefab<T>(string name, GameObject tileMarker, bool deploy) where T : ComponentEditorBase
        {
            GameObject content;
            GameObject prefab = EditorPrefab<T>(name, out content);
            var squads = new CheckboxButton[4];
            for (int i = 0; i < 4; i++)
                squads[i] = Checkbox(content, "Squad " + (i + 1), prefab, "OnToggleSquad");
            if (deploy)
            {
                var editor = prefab.GetComponent<DeployZoneCompEditor>();
                editor.tileMarkerPrefab = tileMarker;
                editor.squadToggles = squads;
                editor.oneUnitOnlyBtn = Checkbox(content, "OneUnitOnly", prefab, "OnToggleBoolBtn");
                editor.oneSquadOnlyBtn = Checkbox(content, "OneSquadOnly", prefab, "OnToggleBoolBtn");
            }
            else
            {
                var editor = prefab.GetComponent<ExitZoneCompEditor>();
                editor.tileMarkerPrefab = tileMarker;
                editor.squadToggles = squads;
            }
            return prefab;
        }

        static GameObject ZoneEditorPrefab(GameObject tileMarker)
        {
            GameObject content;
            GameObject prefab = EditorPrefab<ZoneCompEditor>("ZoneEditor", out content);
            prefab.GetComponent<ZoneCompEditor>().tileMarkerPrefab = tileMarker;
            return prefab;
        }

        static GameObject TriggerEditorPrefab()
        {
            GameObject content;
            GameObject prefab = EditorPrefab<TriggerCompEditor>("TriggerEditor", out content);
            var editor = prefab.GetComponent<TriggerCompEditor>();
            editor.TriggerSelector = PopUpList(content, "TriggerSelector", prefab, "OnTriggerChangeHandler");
            Child(Child(content, "Condition"), "ConditionExpr").AddComponent<UILabel>();
            Button(content, "EditCondition", prefab, "OnEditConditionClick");
            Child(Child(content, "Effect"), "EffectExpr").AddComponent<UILabel>();
            Button(content, "EditEffect", prefab, "OnEditEffectClick");
            Checkbox(content, "Enabled", prefab, "OnToggleEnabled");
            return prefab;
        }

        // ---- Dialog prefabs: windows with frame, title and content ----

        static GameObject Window<T>(string name, out GameObject content) where T : Component
        {
            GameObject prefab = Prefab(name);
            prefab.AddComponent<BoxCollider>();
            prefab.AddComponent<TXWindow>().anchor = UIAnchor.Side.TopLeft;
            GameObject windowAssets = Child(prefab, "Window Assets");
            Child(windowAssets, "Frame").AddComponent<UISlicedSprite>();
            Child(windowAssets, "Background").AddComponent<UITiledSprite>();
            Child(windowAssets, "Header").AddComponent<UISlicedSprite>();
            Child(windowAssets, "Label").AddComponent<UILabel>();
            content = Child(prefab, "Content");
            prefab.AddComponent<T>();
            return prefab;
        }

        static GameObject FileBrowserPrefab(string name)
        {
            GameObject content;
            GameObject prefab = Window<FileBrowser>(name, out content);
            var browser = prefab.GetComponent<FileBrowser>();
            browser.FileNameInput = Input(content, "FileName");
            browser.FileList = Child(content, "FileList").AddComponent<UILabel>();
            Button(content, "OK", prefab, "OnOkClick");
            Button(content, "Cancel", prefab, "OnCancelClick");
            return prefab;
        }

        static GameObject ExpressionEditorPrefab()
        {
            GameObject content;
            GameObject prefab = Window<ExpressionEditorDlg>("ExpressionEditor", out content);
            var dialog = prefab.GetComponent<ExpressionEditorDlg>();
            dialog.Inputbox = Input(content, "Inputbox");
            var forward = dialog.Inputbox.gameObject.AddComponent<UIForwardEvents>();
            forward.target = prefab;
            forward.onSelect = true;
            dialog.OperatorSelectorButton = PopUpList(content, "OperatorSelector", prefab, "OnOperatorChanged");
            var operators = new List<ListItemData>();
            foreach (string op in new[] { "+", "-", "*", "/", "<", ">", "<=", ">=", "==", "!=", "&&", "||", "=" })
                operators.Add(new ListItemData { Id = op, Label = op });
            dialog.OperatorSelectorButton.Items = operators.ToArray();
            dialog.ExpPartContainer = Child(content, "ExpParts").AddComponent<UIPanel>();
            dialog.DescriptionHeading = Child(content, "DescriptionHeading").AddComponent<UILabel>();
            dialog.DescriptionText = Child(content, "DescriptionText").AddComponent<UILabel>();
            foreach (string handler in new[] { "OnInsertClick", "OnRemoveClick", "OnSelectVarClick", "OnOkClick", "OnCancelClick" })
                Button(content, handler.Substring(2, handler.Length - 7), prefab, handler);
            return prefab;
        }

        static GameObject LabelPartButtonPrefab()
        {
            GameObject prefab = Prefab("LabelPartButton");
            prefab.AddComponent<BoxCollider>();
            prefab.AddComponent<UIButtonMessage>().functionName = "OnLabelPartClick";
            prefab.AddComponent<LabelPartButton>().Label = Child(prefab, "Label").AddComponent<UILabel>();
            return prefab;
        }

        static GameObject VariableSelectorPrefab()
        {
            GameObject content;
            GameObject prefab = Window<VariableSelectorDlg>("VariableSelector", out content);
            var dialog = prefab.GetComponent<VariableSelectorDlg>();
            GameObject element = Prefab("TreeElement");
            element.AddComponent<BoxCollider>();
            element.AddComponent<TreeElement>().Label = Child(element, "Label").AddComponent<UILabel>();
            dialog.TreeElementPrefab = element;
            dialog.TreeContainer = Child(content, "Tree").transform;
            dialog.PathLabel = Child(content, "Path").AddComponent<UILabel>();
            Button(content, "OK", prefab, "OnOkClick");
            Button(content, "Cancel", prefab, "OnCancelClick");
            return prefab;
        }

        static GameObject InfoDialogPrefab()
        {
            GameObject content;
            GameObject prefab = Window<InfoDialog>("InfoDialog", out content);
            prefab.GetComponent<InfoDialog>().Text = Child(content, "Text").AddComponent<UILabel>();
            Button(content, "OK", prefab, "OnOkClick");
            return prefab;
        }

        // ---- Widgets ----

        static CheckboxButton Checkbox(GameObject parent, string name, GameObject target, string handler)
        {
            GameObject box = Child(parent, name);
            box.AddComponent<BoxCollider>();
            Message(box, target, handler);
            var checkbox = box.AddComponent<CheckboxButton>();
            checkbox.Checkmark = Child(box, "Checkmark").AddComponent<UISprite>();
            return checkbox;
        }

        static ToggleButton Toggle(GameObject parent, string name, GameObject target, string handler)
        {
            var toggle = Button(parent, name, target, handler).AddComponent<ToggleButton>();
            toggle.Background = Child(toggle.gameObject, "Background").AddComponent<UISprite>();
            return toggle;
        }

        static PopUpListButton PopUpList(GameObject parent, string name, GameObject target, string handler)
        {
            GameObject item = Prefab("ListItem");
            item.AddComponent<BoxCollider>();
            item.AddComponent<ListItem>().Label = Child(item, "Label").AddComponent<UILabel>();
            GameObject button = Child(parent, name);
            button.AddComponent<BoxCollider>();
            var list = button.AddComponent<PopUpListButton>();
            list.TargetLabel = Child(button, "Label").AddComponent<UILabel>();
            list.ListItemPrefab = item;
            list.Target = target;
            list.FunctionName = handler;
            return list;
        }

        static UIInput Input(GameObject parent, string name)
        {
            GameObject field = Child(parent, name);
            field.AddComponent<BoxCollider>();
            var input = field.AddComponent<UIInput>();
            input.label = Child(field, "Label").AddComponent<UILabel>();
            return input;
        }

        static GameObject Button(GameObject parent, string name, GameObject target, string handler)
        {
            GameObject button = Child(parent, name);
            button.AddComponent<BoxCollider>();
            Message(button, target, handler);
            return button;
        }

        static void Message(GameObject button, GameObject target, string handler)
        {
            var message = button.AddComponent<UIButtonMessage>();
            message.target = target;
            message.functionName = handler;
        }

        // ---- Objects ----

        static GameObject Root(string name, List<GameObject> roots)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            roots.Add(go);
            return go;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        // A template for Instantiate: built switched off, taken out of the scene once complete.
        static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            prefabs.Add(go);
            return go;
        }
    }
}
