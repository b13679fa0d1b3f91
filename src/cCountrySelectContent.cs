/*
 * Builds a country picker once in Awake by sorting the valid country codes by their localised
 * names and creating one template row per code, in that order, with the content sized to fit. On
 * each enable it marks the row for the current country code and scrolls to it. Every button
 * carries a cCountrySelectAction that calls back here. Pressing a row only moves the selection;
 * the close button writes the chosen code as the override, hides the page and refreshes the
 * country-name text.
 */
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// class for the country selection list

public class cCountrySelectContent : MonoBehaviour
{
    public GameObject m_Template;
    public Button m_CloseButton;
    public RectTransform m_RectTransform;

    private ScrollRect m_ScrollRect;

    private string[] m_Codes;
    private Int32 m_CodeCount;
    private string[] m_Names;
    private Int32[] m_Order;
    private String m_SelectedCountryCode;
    private Int32 m_SelectedChildIndex;
    private Single m_ItemHeight;

    void Awake()
    {
        m_ScrollRect = GetComponent<ScrollRect>();
        // Every row is taken to be as tall as the template, so content height and scroll offsets
        // are multiples of this value.
        m_ItemHeight = m_Template.GetComponent<RectTransform>().sizeDelta.y;
        m_Codes = VALVATOR.getValidCountryCodes();
        m_CodeCount = m_Codes.Length;
        m_Names = new string[m_CodeCount];
        m_Order = new Int32[m_CodeCount];
        // m_Order starts as identity indices so that sorting it leaves m_Codes and m_Names
        // aligned; m_Order[idst] gives the source index shown at display row idst.
        for (Int32 isrc = 0; isrc < m_CodeCount; isrc++)
        {
            m_Names[isrc] = Main.PlayerSettings.GetCountryName(m_Codes[isrc]);
            m_Order[isrc] = isrc;
        }

        Array.Sort(m_Order, new NameComparer(m_Names));
        for (Int32 idst = 0; idst < m_CodeCount; idst++)
        {
            Int32 isrc = m_Order[idst];
            var option = Instantiate(m_Template, m_RectTransform);
            // The row's sorted position is stored on its action and later used as a child index,
            // so rows must be added in this order.
            AttachSelectAction(option, idst, m_Codes[isrc]);
            SetText(option, m_Names[isrc]);
        }
        // For example, 200 codes with rows 40 high give a content height of 8000.
        m_RectTransform.sizeDelta = new Vector2(m_RectTransform.sizeDelta.x, m_ItemHeight * m_CodeCount);

        AttachCloseAction(m_CloseButton);
    }

    private void OnEnable()
    {
        m_SelectedCountryCode = VALVATOR.getCurrentCountryCode();
        // Falls back to the first row when the current code matches no entry.
        m_SelectedChildIndex = 0;
        for (Int32 idst = 0; idst < m_CodeCount; idst++)
        {
            Int32 isrc = m_Order[idst];
            String s = m_Codes[isrc];
            if (s == m_SelectedCountryCode)
            {
                m_SelectedChildIndex = idst;
            }
        }
        SetSelectedState(m_SelectedChildIndex, true);

        // scroll to selected entry
        RectTransform rt = transform as RectTransform;
        // Puts the selected row at the top, clamped so the list's end stays at the viewport
        // bottom; with 200 rows of 40 and a viewport 400 high, row 195 gives min(7800, 7600) =
        // 7600.
        Single position = Mathf.Min(m_SelectedChildIndex * m_ItemHeight, m_ItemHeight * m_CodeCount - rt.rect.height);
        m_RectTransform.anchoredPosition = new Vector2(m_RectTransform.anchoredPosition.x, position);
    }

    private void AttachSelectAction(GameObject optionInstance, Int32 childIndex, String countryCode)
    {
        Button buttonComponent = optionInstance.GetComponentInChildren<Button>();
        cCountrySelectAction action = buttonComponent.gameObject.AddComponent(typeof(cCountrySelectAction)) as cCountrySelectAction;
        action.m_Action = OnButtonPressed;
        action.m_ChildIndex = childIndex;
        action.m_CountryCode = countryCode;
    }

    private void AttachCloseAction(Button buttonComponent)
    {
        cCountrySelectAction action = buttonComponent.gameObject.AddComponent(typeof(cCountrySelectAction)) as cCountrySelectAction;
        action.m_Action = OnCloseButtonPressed;
    }

    private void SetText(GameObject optionInstance, String text)
    {
        TextMeshProUGUI textComponent = optionInstance.GetComponentInChildren<TextMeshProUGUI>();

        if (LocalizationManager.CurrentLanguageCode == "tr" && ((textComponent.fontStyle & FontStyles.UpperCase) == FontStyles.UpperCase))
        {
            text = text.Replace("i", "İ").Replace("ı", "I");
        }

        text = LocalizationManager.FixRTL_IfNeeded(text);

        textComponent.SetText(text);
    }

    // compare two ints based on the names of the countries that they reference
    // need language specific comparison to ensure Austria goes before Australia in german
    private class NameComparer : IComparer<int>
    {
        private string[] names;
        private StringComparer stringComparer;

        public NameComparer(string[] names)
        {
            this.names = names;
            // CreateSpecificCulture throws for a code it cannot map, and the list then sorts in
            // invariant-culture order.
            try
            {
                CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture(LocalizationManager.CurrentLanguageCode);
                // The false argument makes the comparison case-sensitive.
                stringComparer = StringComparer.Create(cultureInfo, false);
            }
            catch (Exception)
            {
                stringComparer = StringComparer.InvariantCulture;
            }   
        }

        public Int32 Compare(Int32 x, Int32 y)
        {
            // x and y are source indices into names, so the index array is ordered by the names
            // they point to.
            return stringComparer.Compare(names[x], names[y]);
        }
    }

    private void OnButtonPressed(cCountrySelectAction action)
    {
        // deselect old entry        
        SetSelectedState(m_SelectedChildIndex, false);

        // select the new entry
        m_SelectedChildIndex = action.m_ChildIndex;
        // The code is only stored here; it is applied when the close button is pressed.
        m_SelectedCountryCode = action.m_CountryCode;
        SetSelectedState(m_SelectedChildIndex, true);
    }

    /// <summary>
    /// If no row was pressed since enabling, this writes back the code that was current when the
    /// page opened.
    /// </summary>
    private void OnCloseButtonPressed(cCountrySelectAction action)
    {
        // set override country code to selected one
        VALVATOR.setCountryCodeOverride(m_SelectedCountryCode);

        // close the page
        Main.UIManager.HidePage(cPage.ePage.COUNTRY_SETTINGS_SCREEN);

        // update text
        Main.UIManager.RefreshText(cTextUpdater.eText.COUNTRY_NAME);
    }

    private void SetSelectedState(Int32 childIndex, Boolean selected)
    {
        // Indices outside the created rows are ignored.
        if (childIndex >= 0 && childIndex < m_RectTransform.childCount)
        {
            Transform child = m_RectTransform.GetChild(childIndex);
            Button selectActionComponent = child.GetComponentInChildren<Button>();
            Transform selectSpriteTransform = selectActionComponent.transform.Find("Button_Sprite");
            selectSpriteTransform.gameObject.SetActive(selected);
            // Disabling the selected row's button stops it from being chosen again while its
            // highlight sprite is shown.
            selectActionComponent.enabled = !selected;
        }
    }

    IEnumerator SetContentHeight(Int32 count, Single itemHeight)
    {
        m_ScrollRect.enabled = false;
        yield return new WaitForEndOfFrame();

        RectTransform rt = transform as RectTransform;
        RectTransform parent = transform.parent as RectTransform;
        Single height = count * itemHeight;
        // Subtracting one row keeps the row above the selected one in view.
        Single position = Mathf.Min((m_SelectedChildIndex - 1) * itemHeight, height - parent.rect.height);
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
        rt.anchoredPosition = new Vector2(0, position);

        LayoutRebuilder.MarkLayoutForRebuild(rt);

        // Scrolling stays disabled until a frame after the rebuild, so the new size and position
        // apply first.
        yield return new WaitForEndOfFrame();
        m_ScrollRect.enabled = true;
    }

}

/// <summary>
/// Carries the callback and the row's index and code from a button press to cCountrySelectContent.
/// </summary>
public class cCountrySelectAction : MonoBehaviour
{
    public Action<cCountrySelectAction> m_Action;
    public Int32 m_ChildIndex;
    public String m_CountryCode;
}
