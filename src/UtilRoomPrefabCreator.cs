/*
 * Builds a room's UI hierarchy under a Canvas from the sprites in Resources folder
 * "texture/room-11". ProcessSprite sorts each sprite by its lower-cased name. An "r11_v<digit>_"
 * prefix marks an item sprite, stored in a variant slot of an entry keyed by the rest of the name,
 * with "_shadow" or "p_" choosing the shadow or preview array; "r11_startup" marks a background.
 * createPrefab then makes a root and a selector group, CreateChild adds backgrounds and, per item,
 * a three-variant object linked to a selector, and Images left without a sprite are hidden. Start
 * must run first, to clear the maps and find the canvas.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using UnityEngine.Rendering;

using DG.Tweening;
public class UtilRoomPrefabCreator : MonoBehaviour
{
    private const int intRPrefixRoomNumber = 11;
    private const int prefLenght = 1;

    /// <summary>
    /// Item prefix: "r11_v", one digit, then an underscore. Its 7-character match length is cut
    /// from the front of the name, so the prefix is expected to start the name.
    /// </summary>
    private const string matchExp = "r11_v\\d_";
    private const string matchRoomNum = "r11";
    private const string matchRoomSturtup = "r11_startup";

    /// <summary>
    /// One item's sprites, one slot per variant in each array, indexed by variant number minus one.
    /// </summary>
    struct SpriteEntry {
        public Sprite [] sprImages;
        public Sprite [] sprShadows;
        public Sprite [] sprPreviews;
        public SpriteEntry(int variations) {
            sprShadows = new Sprite[variations];
            sprImages = new Sprite[variations];
            sprPreviews = new Sprite[variations];
        }
    }

    /// <summary>
    /// Relative to a Resources folder, as Resources.LoadAll expects.
    /// </summary>
    private string strImportPath = "texture/room-11";
    private string strExportPath = "Assets/Resources/prefab/room";
    /// <summary>
    /// Background sprites, keyed by name with the first 11 characters (the startup prefix) removed.
    /// </summary>
    private Dictionary<string, Sprite> dicSprites = new Dictionary<string, Sprite>();
    /// <summary>
    /// Item sprite sets, keyed by base name without the prefix, the shadow suffix or the p_ marker.
    /// </summary>
    private Dictionary<string, SpriteEntry> dicSpriteEntries = new Dictionary<string, SpriteEntry>();

    private string strExportName = "room-11";

    private GameObject rootObject;
    private GameObject selectorGroup;

    private Canvas canvas;

    void Start()
    {
        // The maps are cleared only here, so a second OnCreatePrefab in the same run starts from
        // the entries of the first.
        dicSprites.Clear();
        dicSpriteEntries.Clear();
        // createRootObjects parents the root to this canvas, so a Canvas must exist when Start
        // runs.
        canvas = FindObjectOfType<Canvas>();
    }

    public void OnCreatePrefab() {
        createPrefab();
    }

    private void createPrefab() {
        Debug.Log("UtilRoomPrefabCreator: start createPrefab");
        Sprite[] allSprites = Resources.LoadAll<Sprite>(strImportPath);
        // An empty folder stops the build here, before any object is created.
        if (allSprites.Length == 0) {
            Debug.Log("UtilRoomPrefabCreator: no sprites found - " + strImportPath);
            return;
        }

        if (allSprites != null && allSprites.Length > 0) {
            foreach(var sprite in allSprites) {
                ProcessSprite(sprite);
            }
        }
        Debug.Log("UtilRoomPrefabCreator: start createRootObjects");
        createRootObjects();

        Debug.Log("UtilRoomPrefabCreator: start CreateChild");
        
        CreateChild();
        
        // Variants with no sprite leave empty Images; these are hidden and stop taking raycasts.
        // A selector's empty Image stays: it takes the taps for its Button.
        Image [] arrImages = rootObject.GetComponentsInChildren<Image>();
        foreach(var img in arrImages ) {
            if (img.sprite == null && img.GetComponent<HDRoomStuffSelectorView>() == null) {
                img.raycastTarget = false;
                img.gameObject.SetActive(false);
            }
        }

        // Last sibling among the root's children, so the selectors draw above the items and
        // backgrounds and receive UI raycasts before them.
        selectorGroup.transform.SetAsLastSibling();

        if (! Directory.Exists(strExportPath)) {
            Directory.CreateDirectory(strExportPath);
        }

        Debug.Log("UtilRoomPrefabCreator: finish createPrefab");
    }

    private void createRootObjects() {
        rootObject = new GameObject(this.strExportName);
        // A RectTransform makes the root lay out as UI under the canvas.
        RectTransform rectTransform = rootObject.AddComponent<RectTransform>();
        rootObject.transform.SetParent(canvas.transform);
        rootObject.transform.localPosition = new Vector3(0, 0, 1);
        rectTransform.sizeDelta = new Vector2(2048, 1259);

        // Selectors sit in their own group so createPrefab can move them all above the items at
        // once.
        selectorGroup = new GameObject("(*) Selector Group");
        selectorGroup.transform.SetParent(rootObject.transform);
    }

    private void CreateChild() {
        // Backgrounds are parented before items, so items come later among the root's children and
        // draw over the backgrounds.
        foreach(var key in dicSprites.Keys)
        {
            var child = CreateBackground(key);
            child.transform.SetParent(rootObject.transform);
        }

        foreach(var key in dicSpriteEntries.Keys) {
            var child = CreateStuffItem(key);
            child.transform.SetParent(rootObject.transform);
            
            var selector = CreateSelector(key);
            selector.transform.SetParent(selectorGroup.transform);

            // The item and its selector come from the same key, so each item is linked to the
            // selector named after it.
            child.GetComponent<HDRoomStuffView>().setStuffSelectorView(
                selector.GetComponent<HDRoomStuffSelectorView>());
        }
    }

    private GameObject CreateStuffItem(string strName) {
        var gameObj = new GameObject(strName);
        HDRoomStuffView colStuffView = gameObj.AddComponent<HDRoomStuffView>();
        SpriteEntry sprEntry = dicSpriteEntries[strName];

        var stuffDetailPosition = new GameObject("Detailed Position");
        stuffDetailPosition.transform.SetParent(gameObj.transform);
        colStuffView.setStuffDetailPosition(stuffDetailPosition.transform);

        // Always three variants, matching the SpriteEntry(3) arrays. A slot without a sprite gets
        // an empty Image, which createPrefab later hides.
        for (int i = 0; i < 3; i++) {
            var stuffMultipleObject = new GameObject("Stuff-" + (i+1));
            stuffMultipleObject.transform.SetParent(gameObj.transform);

            var polygonCollider2D = stuffMultipleObject.AddComponent<PolygonCollider2D>();
            // Trigger only, so it reports overlaps without pushing other bodies.
            polygonCollider2D.isTrigger = true;

            var shadowChild = new GameObject("Shadow");
            shadowChild.transform.SetParent(stuffMultipleObject.transform);
            
            var shaImage = shadowChild.AddComponent<Image>();
            shaImage.sprite = sprEntry.sprShadows[i];
            shaImage.SetNativeSize();

            var imageChild = new GameObject("Image");
            imageChild.transform.SetParent(stuffMultipleObject.transform);

            var image = imageChild.AddComponent<Image>();
            image.sprite = sprEntry.sprImages[i];
            image.SetNativeSize();

            if (image){
                PolygonCollider2D boxCollider2D = stuffMultipleObject.GetComponent<PolygonCollider2D>();

                // The collider is a rectangle of the image's native size. The image and its
                // variant object are created at the same point, so both are centered together.
                Rect rect = image.rectTransform.rect;
                addPoints(boxCollider2D, rect.width, rect.height);
                
                if (shaImage) {
                    // This sets a world position, not a local one: half the image height below the
                    // world origin. For example, a 300-high image puts the shadow at y -150.
                    shaImage.rectTransform.
                        SetPositionAndRotation(new Vector3(0, -rect.height / 2), new Quaternion());
                }
            }            
        }

        // A preview slot stays null when no p_ sprite was loaded for that variant.
        colStuffView.preview.variant1 = sprEntry.sprPreviews[0];
        colStuffView.preview.variant2 = sprEntry.sprPreviews[1];
        colStuffView.preview.variant3 = sprEntry.sprPreviews[2];

        return gameObj;
    }

    /// <summary>
    /// Sets a four-corner rectangle centered on the local origin, counter-clockwise from
    /// bottom-left. For example, width 200 and height 100 give (-100,-50), (100,-50), (100,50),
    /// (-100,50).
    /// </summary>
    private void addPoints(PolygonCollider2D polygonCollider2D, float width, float height) {
        var points = new List<Vector2>();

        float halfWidth = width / 2.0f;
        float halfHeight = height / 2.0f;

        points.Add(new Vector2(-halfWidth, -halfHeight));
        points.Add(new Vector2(halfWidth, -halfHeight));
        points.Add(new Vector2(halfWidth, halfHeight));
        points.Add(new Vector2(-halfWidth, halfHeight));

        polygonCollider2D.points = points.ToArray();
    }

    /// <summary>
    /// The Image takes its sprite's native size; the object is named by the stored key.
    /// </summary>
    private GameObject CreateBackground(string strName) {
        var background = new GameObject(strName);
        var image = background.AddComponent<Image>();
        
        image.sprite = dicSprites[strName];
        image.SetNativeSize();
        return background;
    }

    /// <summary>
    /// Builds a button with an order-number label and a trigger circle of radius 60 as child
    /// objects; the label text and the button's sprite are not set here.
    /// </summary>
    private GameObject CreateSelector(string strName) {
        var gameObject = new GameObject("Selector " + strName);
        var selectorView = gameObject.AddComponent<HDRoomStuffSelectorView>();
        var image = gameObject.AddComponent<Image>();
        var button = gameObject.AddComponent<Button>();

        var orderObject = new GameObject("Order No");
        orderObject.transform.SetParent(gameObject.transform);
        var orderText = orderObject.AddComponent<TextMeshProUGUI>();
        orderText.fontSize = 32;

        var stuffColliderObject = new GameObject("Stuff Anti-Touch Collider");
        stuffColliderObject.transform.SetParent(gameObject.transform);
        var circleCollider = stuffColliderObject.AddComponent<CircleCollider2D>();
        circleCollider.isTrigger = true;
        circleCollider.radius = 60;

        return gameObject;
    }

    private void ProcessSprite(Sprite sprite) {

        // Lower-casing makes every pattern below match regardless of the asset name's case.
        string str_origName = sprite.name.ToLower();
        string str_backup = str_origName;
        int stuffVariant = 1;

        bool bRequestShadow = false;
        bool bRequestPreviewImage = false;

        try {
            // For example, "r11_v2_lamp_shadow" leaves "lamp_shadow" after the cut, then gives
            // variant 2, the shadow array and key "lamp".
            Match match = Regex.Match(str_backup, matchExp);
            if ( match != null && match.Success) {
                str_backup = str_backup.Substring(match.Value.Length);

                match = Regex.Match(str_origName, matchRoomNum);
                if ( match != null && match.Success) {
                    int roomNumber = int.Parse(match.Value.Substring(prefLenght));
                }

                // Reads the digit after the first "_v" in the full name; Substring(2) drops the
                // "_v".
                match = Regex.Match(str_origName, "_v\\d");
                if (match.Success) {
                    stuffVariant = int.Parse(match.Value.Substring(prefLenght + 1));
                }
                match = Regex.Match(str_backup, "_shadow");
                if (match.Success) {
                    bRequestShadow = true;
                    // Drops the last 7 characters, the length of "_shadow", so the suffix has to
                    // end the name.
                    str_backup = str_backup.Substring(0, str_backup.Length - 7);
                } else {
                    // Preview names carry "p_" right after the prefix. For example,
                    // "r11_v3_p_lamp" gives key "lamp" in preview slot index 2.
                    match = Regex.Match(str_backup, "^p_");
                    if (match.Success) {
                        bRequestPreviewImage = true;
                        str_backup = str_backup.Substring(2);
                    }
                }
                
                string key = str_backup;
                if (!dicSpriteEntries.ContainsKey(key)) {
                    dicSpriteEntries.Add(key, new SpriteEntry(3));
                }
                // SpriteEntry is a struct, so this is a copy, but its arrays are shared
                // references, so writing into them updates the stored entry with no write-back.
                var spriteEntry = dicSpriteEntries[key];
                if (bRequestShadow) {
                    // A variant digit outside 1 to 3 makes this index throw; the catch below logs
                    // it and the sprite is left out.
                    spriteEntry.sprShadows[stuffVariant - 1] = sprite;
                } else if (bRequestPreviewImage) {
                    spriteEntry.sprPreviews[stuffVariant - 1] = sprite;
                } else {
                    spriteEntry.sprImages[stuffVariant - 1] = sprite;
                }
            } else {
                // Background names are cut by 11 characters from the front wherever the match was
                // found. For example, "r11_startup_sky" is stored under "_sky".
                match = Regex.Match(str_origName, matchRoomSturtup);
                if ( match != null && match.Success) {
                    str_backup = str_origName.Substring(match.Value.Length);

                    // On a duplicate key, the first sprite loaded is kept.
                    if (!dicSprites.ContainsKey(str_backup)) {
                        dicSprites.Add(str_backup, sprite);
                    }
                }
            }
        }
        catch {
            // A failure ends processing of this one sprite only; the loop in createPrefab moves on
            // to the next.
            Debug.Log("UtilRoomPrefabCreator: some error!");
        }
    }
}
