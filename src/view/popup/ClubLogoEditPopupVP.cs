/*
 * Drives a popup for editing a club kit's logo and jersey. updatePage stores the ClubKit, draws
 * the logo and jersey previews, and paints the three color buttons from home_colors. Four menu
 * toggles choose which image set the ItemList shows. getListItemCount and getListItem read the
 * same toggle state, and onMenuChanged reloads the list and pre-selects the entry that matches the
 * kit's current value. Tapping a row or picking a palette color writes into clubKit and refreshes
 * the previews. init must run before updatePage so that the menu listeners exist when updatePage
 * switches the shape menu on.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data.team;
using view.common;
using view.popover;

namespace view.popup
{
    public class ClubLogoEditPopupVP : MonoBehaviour, IViewPresenter, IItemListHandler
    {
        /// <summary>
        /// Copied from popupBack in Awake, so callers get the close button without reaching into
        /// the PopupBack.
        /// </summary>
        [HideInInspector]
        public Button closeBtn;

        public ClubLogo logo;
        public ClubJersey jersey;
        public ItemList itemList;
        public Button saveBtn;
        
        public Button firstColorBtn;
        public Button secondColorBtn;
        public Button symbolColorBtn;
        public Toggle shapeToggle;
        public Toggle patternToggle;
        public Toggle symbolToggle;
        public Toggle jerseyToggle;

        /// <summary>
        /// Indicator images: element 0 is lit for the pattern, shape and symbol menus, and element
        /// 1 for the jersey menu. onMenuChanged turns both off before lighting one.
        /// </summary>
        public Image[] lights = new Image[2];

        /// <summary>
        /// Template cloned for each list row; it is destroyed together with this popup in
        /// OnDestroy.
        /// </summary>
        public ClubLogoEditPopupListItem listItemSample;

        /// <summary>
        /// Group shared by the list rows; the row handlers read its first active toggle to learn
        /// which row was picked.
        /// </summary>
        public ToggleGroup itemListToggleGroup;
        public PopupBack popupBack;

        private void Awake()
        {
            closeBtn = popupBack.closeBtn;
        }

        [HideInInspector]
        public ClubKit clubKit;

        public void init()
        {
            // This popup must be registered as the row source before any showItems call.
            itemList.listDelegate = this;
            itemList.fixedItemSize = new Vector2(0, 200);
            
            // All four menu toggles share one handler, which ignores the event fired by the toggle
            // that is switching off.
            shapeToggle.onValueChanged.AddListener(onMenuChanged);
            patternToggle.onValueChanged.AddListener(onMenuChanged);
            symbolToggle.onValueChanged.AddListener(onMenuChanged);
            jerseyToggle.onValueChanged.AddListener(onMenuChanged);

            // The second argument of showColors indexes clubKit.home_colors: 0 is the first color,
            // 1 the second color and 2 the symbol color.
            firstColorBtn.onClick.AddListener(() =>
            {
                showColors(firstColorBtn.transform, 0);
            });
            secondColorBtn.onClick.AddListener(() =>
            {
                showColors(secondColorBtn.transform, 1);
            });
            symbolColorBtn.onClick.AddListener(() =>
            {
                showColors(symbolColorBtn.transform, 2);
            });
        }

        private void OnDestroy()
        {
            Object.Destroy(listItemSample.gameObject);

            firstColorBtn.onClick.RemoveAllListeners();
            secondColorBtn.onClick.RemoveAllListeners();
            symbolColorBtn.onClick.RemoveAllListeners();

            shapeToggle.onValueChanged.RemoveAllListeners();
            patternToggle.onValueChanged.RemoveAllListeners();
            symbolToggle.onValueChanged.RemoveAllListeners();
            jerseyToggle.onValueChanged.RemoveAllListeners();
        }

        public void updatePage(ClubKit kit)
        {
            // clubKit must be set before shapeToggle is turned on, because that fires
            // onMenuChanged, which reads the kit's fields.
            clubKit = kit;

            logo.show(clubKit);
            jersey.show(clubKit, 10);

            // Rebuilds the list for whichever menu is on now. If shapeToggle was off, the isOn
            // assignment below fires onMenuChanged, which rebuilds the list for shapes and selects
            // the kit's shape.
            itemList.showItems(0f);
            shapeToggle.isOn = true;

            Color clr = new Color();

            // Each color button shows its home_colors entry, parsed from an HTML color string such
            // as "#FF0000".
            ColorUtility.TryParseHtmlString(clubKit.home_colors[0], out clr);
            firstColorBtn.image.color = clr;
            
            ColorUtility.TryParseHtmlString(clubKit.home_colors[1], out clr);
            secondColorBtn.image.color = clr;
            
            ColorUtility.TryParseHtmlString(clubKit.home_colors[2], out clr);
            symbolColorBtn.image.color = clr;
        }

        /// <summary>
        /// Checks the toggles in a fixed order and returns the size of the first matching image
        /// set, or 0 when no menu toggle is on.
        /// </summary>
        public int getListItemCount(int listId)
        {
            if (patternToggle.isOn)
            {
                return CachedImages.Patterns.Count;
            }
            if (shapeToggle.isOn)
            {
                return CachedImages.OverlayShapes.Count;
            }
            if (symbolToggle.isOn)
            {
                return CachedImages.Symbols.Count;
            }
            if (jerseyToggle.isOn)
            {
                return CachedImages.Jerseys.Count;
            }
            return 0;
        }

        public GameObject getListItem(int listId, int index)
        {
            ClubLogoEditPopupListItem item = null;
            
            // A fresh copy of the template is made on every call. Its index is its position in the
            // image list, and the change handlers later store that index in clubKit.
            item = Instantiate(listItemSample);
            item.gameObject.SetActive(true);

            item.index = index;

            // The toggle order matches getListItemCount. The handler attached here decides which
            // clubKit field a tap on this row writes.
            if (patternToggle.isOn)
            {
                item.sprite = CachedImages.Patterns[index];
                item.GetComponent<Toggle>().onValueChanged.AddListener(onPatternChanged);
            }
            else if (shapeToggle.isOn)
            {
                item.sprite = CachedImages.MaskAndShapes[index];
                item.GetComponent<Toggle>().onValueChanged.AddListener(onShapeChanged);
            }
            else if (symbolToggle.isOn)
            {
                item.sprite = CachedImages.Symbols[index];
                item.GetComponent<Toggle>().onValueChanged.AddListener(onSymbolChanged);
            }
            else if (jerseyToggle.isOn)
            {
                item.sprite = CachedImages.Jerseys[index];
                item.GetComponent<Toggle>().onValueChanged.AddListener(onJerseyChanged);
            }
            item.show();

            return item.gameObject;
        }

        void onMenuChanged(bool selected)
        {
            // A toggle leaving the on state also fires this handler; only the newly selected menu
            // goes on.
            if (!selected)
            {
                return;
            }

            itemList.showItems(0f);

            lights[0].gameObject.SetActive(false);
            lights[1].gameObject.SetActive(false);

            int index = 0;

            // Picks the kit's stored index for the active menu and lights the matching indicator.
            // With no menu on, index stays 0.
            if (patternToggle.isOn)
            {
                index = clubKit.pattern;
                lights[0].gameObject.SetActive(true);
            }
            else if (shapeToggle.isOn)
            {
                index = clubKit.mask_shape;
                lights[0].gameObject.SetActive(true);
            }
            else if (symbolToggle.isOn)
            {
                index = clubKit.symbol;
                lights[0].gameObject.SetActive(true);
            }
            else if (jerseyToggle.isOn)
            {
                index = clubKit.jersey;
                lights[1].gameObject.SetActive(true);
            }

            // Turning the row's toggle on fires its change handler, which writes the same index
            // back into clubKit and refreshes the preview.
            itemList.getAllItems()[index].GetComponent<Toggle>().isOn = true;
            // Scrolls toward the selected row, with 1 meaning the top. Example: with 10 rows and
            // index 2, the position is 1 - 0.1 * 3 = 0.7.
            itemList.verticalNormalizedPosition = 1f - (1f / itemList.getAllItems().Count) * (index + 1);
        }

        /// <summary>
        /// Opens the palette popover at the tapped button, preselected with the current color in
        /// home_colors[colorType].
        /// </summary>
        void showColors(Transform target, int colorType)
        {
            Color clr;
            ColorUtility.TryParseHtmlString(clubKit.home_colors[colorType], out clr);

            var popover = BasePopover.create(PopoverType.COLOR_PALETTE) as ColorPalettePopoverVP;

            // The closure keeps colorType and target, so the chosen color goes to the right
            // home_colors slot and button.
            popover.onColorSelected = delegate (Color selectedColor)
            {
                onColorSelected(selectedColor, colorType, target);
            };
            popover.init(GameManager.instance.settingsProxy.data.club_color_palette);
            popover.showWithSelectedColor(target.position, clr);
        }

        void onColorSelected(Color clr, int colorType, Transform target)
        {
            // Stored as "#RRGGBB" without alpha, so pure red becomes "#FF0000". This is the same
            // form that updatePage and showColors parse.
            clubKit.home_colors[colorType] = "#" + ColorUtility.ToHtmlStringRGB(clr);
            target.GetComponent<Button>().image.color = clr;
            logo.refresh();
            jersey.refresh();
        }

        void onPatternChanged(bool selected)
        {
            if (!selected)
            {
                return;
            }

            // Takes the first active toggle of the group as the selected row; its list item
            // carries the index to store.
            var toggles = itemListToggleGroup.ActiveToggles().GetEnumerator();
            toggles.MoveNext();
            var selectedToggle = toggles.Current.GetComponent<ClubLogoEditPopupListItem>();
            clubKit.pattern = selectedToggle.index;
            logo.refresh();
        }

        void onShapeChanged(bool selected)
        {
            if (!selected)
            {
                return;
            }
            var toggles = itemListToggleGroup.ActiveToggles().GetEnumerator();
            toggles.MoveNext();
            var selectedToggle = toggles.Current.GetComponent<ClubLogoEditPopupListItem>();
            // Same flow as onPatternChanged, but the row index goes into mask_shape.
            clubKit.mask_shape = selectedToggle.index;
            logo.refresh();
        }
        void onSymbolChanged(bool selected)
        {
            if (!selected)
            {
                return;
            }

            var toggles = itemListToggleGroup.ActiveToggles().GetEnumerator();
            toggles.MoveNext();
            var selectedToggle = toggles.Current.GetComponent<ClubLogoEditPopupListItem>();
            // Same flow as onPatternChanged, but the row index goes into symbol.
            clubKit.symbol = selectedToggle.index;
            logo.refresh();
        }
        void onJerseyChanged(bool selected)
        {
            if (!selected)
            {
                return;
            }

            var toggles = itemListToggleGroup.ActiveToggles().GetEnumerator();
            toggles.MoveNext();
            var selectedToggle = toggles.Current.GetComponent<ClubLogoEditPopupListItem>();
            // A jersey choice only changes the jersey preview, so only jersey is refreshed.
            clubKit.jersey = selectedToggle.index;
            jersey.refresh();
        }
    }
}
