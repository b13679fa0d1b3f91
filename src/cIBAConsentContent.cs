/*
 * Builds a two-column list of ad-provider consent toggles from a JSON list, lets the player tick
 * them, and saves and reports the choices. OnEnable fetches the list through GetConsentList and
 * clones one template row per entry, placing the rows alternately into the two column children.
 * Each clone gets a cIBAProviderConsentAction that holds its provider id and a grandchild index,
 * and GetGrandChild maps that index back to the row. The tick state lives only in whether each
 * row's Button_Sprite child is active, and the toggle, select-all and submit handlers read and
 * write that flag. OnDisable destroys the clones so the next OnEnable starts again from the
 * templates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using TMPro;

public class cIBAConsentContent : MonoBehaviour
{
    public Button m_SelectAllButton;
    public Button m_DeselectAllButton;
    public Button m_SubmitButton;
    public Button m_CloseButton;
    /// <summary>
    /// Its first child is shown only when the screen is opened outside the settings screen; its
    /// second and third children are shown only from settings.
    /// </summary>
    public GameObject m_DescriptionHolder;
    
    /// <summary>
    /// Holds what InstantiatedButtonsIn returned in OnEnable, so OnDisable can hand it back to
    /// InstantiatedButtonsOut.
    /// </summary>
    private Button[] m_OriginalButtons;
    /// <summary>
    /// Child index of the first cloned row in each column, because index 0 is the template. Row
    /// indices therefore start at 2 * 1 = 2.
    /// </summary>
    private const int firstInstanceIndex = 1;
    
    /// <summary>
    /// Wires the three fixed buttons once per component lifetime, while row buttons get their
    /// component on freshly cloned rows in every OnEnable.
    /// </summary>
    void Awake()
    {
        AttachGeneralAction(m_SelectAllButton, OnSelectAllButtonPressed);
        AttachGeneralAction(m_DeselectAllButton, OnSelectNoneButtonPressed);
        AttachGeneralAction(m_SubmitButton, OnSubmitButtonPressed);
    }

    void OnEnable()
    {
        List<object> consentList = GetConsentList();
        // A missing, empty or non-array reply leaves the screen without rows and skips the rest of
        // the setup.
        if (consentList == null)
        {
            return;
        }

        // Expects the two column children at indices 0 and 1, each holding its template row as
        // child 0.
        GameObject[] halves = new GameObject[] { transform.GetChild(0).gameObject, transform.GetChild(1).gameObject };
        GameObject[] options = new GameObject[] { halves[0].transform.GetChild(0).gameObject, halves[1].transform.GetChild(0).gameObject };
        // The templates are switched on before cloning so every clone starts active, and they are
        // switched off again once all rows are cloned.
        options[0].SetActive(true);
        options[1].SetActive(true);
        // Every row is assumed to share the height of the first column's template.
        float height = options[0].GetComponent<RectTransform>().sizeDelta.y;
        
        for (int i = 0; i < consentList.Count; i++)
        {     
            Dictionary<string, object> consentListEntryDict = consentList[i] as Dictionary<string, object>;
            string entryPrettyName = consentListEntryDict["displayName"] as string;
            string entryID = consentListEntryDict["id"] as string;
            // A value that is not a bool gives null, which is treated as not ticked below.
            bool? consentStatus = consentListEntryDict["consentProvided"] as bool?;
            
            // Entry i gets index 2 + i. For i = 2 that is 4, which GetGrandChild maps to column 4
            // & 1 = 0 and child 4 / 2 = 2: the third clone lands exactly there, after the template
            // and the first clone.
            int grandChildIndex = 2 * firstInstanceIndex + i;

            // We place the option in a different half every time
            GameObject optionInstance = Instantiate(options[i & 1], halves[i & 1].transform);
            AttachToggleAction(optionInstance, grandChildIndex, entryID);
            SetText(optionInstance, entryPrettyName);
            // This must follow the Instantiate, because GetGrandChild finds the row by its
            // position in the hierarchy.
            SetTickedState(grandChildIndex, consentStatus ?? false);
        }

        options[0].SetActive(false);
        options[1].SetActive(false);

        // Runs after the rows exist; the returned array is kept for OnDisable.
        m_OriginalButtons = Main.UIManager.TryGetPage(cPage.ePage.G_D_P_R_SETTINGS_SCREEN).InstantiatedButtonsIn();

        // Settings being active decides which description children and whether the close button
        // are shown.
        bool fromSettings = Main.UIManager.IsPageActive(cPage.ePage.SETTINGS_SCREEN);
        m_DescriptionHolder.transform.GetChild(0).gameObject.SetActive(!fromSettings);
        m_DescriptionHolder.transform.GetChild(1).gameObject.SetActive(fromSettings);
        m_DescriptionHolder.transform.GetChild(2).gameObject.SetActive(fromSettings);
        m_CloseButton.gameObject.SetActive(fromSettings);

        LayoutRebuilder.MarkLayoutForRebuild(m_DescriptionHolder.transform as RectTransform);

        // Rows per column round up, so 5 entries give (5 + 1) / 2 = 3 rows and a content height of
        // 3 template heights. The integer division happens before the multiply.
        StartCoroutine(SetContentHeight(((consentList.Count + 1) / 2) * height));
    }

    void OnDisable()
    {
        Main.UIManager.TryGetPage(cPage.ePage.G_D_P_R_SETTINGS_SCREEN).InstantiatedButtonsOut(m_OriginalButtons); // buttons are also unregistered

        // Clean up, allows us to open and close multiple times
        for (int half = 0; half < 2; half++)
        {
            Transform myParent = transform.GetChild(half);
            // Walks down from the last child and stops at index 1, so the template at index 0
            // survives for the next OnEnable.
            for (int child = myParent.childCount - 1; child >= firstInstanceIndex; child--)
            {
                Destroy(myParent.GetChild(child).gameObject);
            }
        }
    }

    /// <summary>
    /// Asks VALVATOR for the provider list with trigger 1 when the settings screen is not active
    /// and 2 when it is, then parses it with MiniJSON. An empty or null reply, or JSON that is not
    /// an array, yields null.
    /// </summary>
    private List<object> GetConsentList()
    {
        int trigger = 0;
        if(!Main.UIManager.IsPageActive(cPage.ePage.SETTINGS_SCREEN))
        {
            trigger = 1;
        }
        // The value can only still be 0 here when the settings screen is active, so that case
        // becomes 2.
        if(trigger == 0)
        {
            trigger = 2;
        }

        string jsonListStr = VALVATOR.getGdprConsentProviders(trigger);
        
        List<object> consentList = string.IsNullOrEmpty(jsonListStr) ? null : Json.Deserialize(jsonListStr) as List<object>;
        return consentList;
    }

    
    /// <summary>
    /// Adds the per-row action component to the first Button under the clone. OnSubmitButtonPressed
    /// later reads the stored id from each row, and OnButtonPressed toggles the row named by the
    /// stored index.
    /// </summary>
    private void AttachToggleAction(GameObject optionInstance, int grandChildIndex, string providerId)
    {
        Button buttonComponent = optionInstance.GetComponentInChildren<Button>();
        cIBAProviderConsentAction action = buttonComponent.gameObject.AddComponent(typeof(cIBAProviderConsentAction)) as cIBAProviderConsentAction;
        action.m_Action = OnButtonPressed; // Toggle tick state
        action.m_GrandChildIndex = grandChildIndex;
        action.m_ProviderId = providerId;
    }

    /// <summary>
    /// Only the callback is set, so the index stays 0 and the id stays null on the fixed buttons.
    /// </summary>
    private void AttachGeneralAction(Button buttonComponent, Action<cIBAProviderConsentAction> action)
    {
        cIBAProviderConsentAction ibaProviderConsentAction = buttonComponent.gameObject.AddComponent(typeof(cIBAProviderConsentAction)) as cIBAProviderConsentAction;
        ibaProviderConsentAction.m_Action = action; 
    }

    private void SetText(GameObject optionInstance, string text)
    {
        TextMeshProUGUI textComponent = optionInstance.GetComponentInChildren<TextMeshProUGUI>();
        
        // Setting eLanguageCode of "tr" respects that special case, so we just need to deal with FTUPPER
        if (LocalizationManager.CurrentLanguageCode == "tr" && (textComponent.fontStyle & FontStyles.UpperCase) == FontStyles.UpperCase)
        {
            text = text.Replace("i", "İ").Replace("ı", "I");
        }
        // Right-to-left handling runs last, on the already adjusted text.
        text = LocalizationManager.FixRTL_IfNeeded(text, 0, false);
        textComponent.SetText(text);
    }

    
    private void OnButtonPressed(cIBAProviderConsentAction action)
    {
        // Flips the tick of the row whose index the pressed button's action component carries.
        SetTickedState(action.m_GrandChildIndex, !GetTickedState(action.m_GrandChildIndex));
    }

    private void OnSelectAllButtonPressed(cIBAProviderConsentAction action)
    {
        SetTickedStateForAll(true);
    }

    private void OnSelectNoneButtonPressed(cIBAProviderConsentAction action)
    {
        SetTickedStateForAll(false);
    }

    /// <summary>
    /// Reads every row's tick by provider id and writes the ticks into a freshly fetched copy of
    /// the provider list. It stores that list back through VALVATOR, sends an event listing the
    /// allowed and refused providers, then closes the screen.
    /// </summary>
    private void OnSubmitButtonPressed(cIBAProviderConsentAction action)
    {
        string trigger;
        string page;
        
        bool fromAgeGate = Main.UIManager.IsPageActive(cPage.ePage.AGE_GATE_SCREEN);
        if (fromAgeGate)
        {
            trigger = "auto";
            // From the age gate, the page is initial when mustShowGdprConsent returns 1 and
            // updated for any other value.
            page = VALVATOR.mustShowGdprConsent() == 1 ? "initial" : "updated";
        }
        else
        {
            // come from settings
            trigger = "manual";
            page = "settings";
        }
        
        Dictionary<string, bool> toggleState = new Dictionary<string, bool>();
        // The total includes both templates, so the highest row index is total - 1. For example, 5
        // rows give 4 + 3 = 7 children and row indices 2 to 6.
        int totalOptionCount = transform.GetChild(0).childCount + transform.GetChild(1).childCount;
        for (int optionIndex = 2 * firstInstanceIndex; optionIndex < totalOptionCount; optionIndex++) 
        {
            GameObject instance = GetGrandChild(optionIndex);
            Button buttonComponent = instance.GetComponentInChildren<Button>();
            cIBAProviderConsentAction birdDogComponent = buttonComponent.GetComponent<cIBAProviderConsentAction>();
            Transform imageTransform = buttonComponent.transform.Find("Button_Sprite");
            // When two rows share a provider id, the later row's tick wins.
            toggleState[birdDogComponent.m_ProviderId] = imageTransform.gameObject.activeSelf;
        }
        
        List<object> consentList = GetConsentList();
        if (consentList != null)
        {
            List<string> trueFilter = new List<string>();
            List<string> falseFilter = new List<string>();
            // The foreach casts each element to a dictionary. Entries whose id has no row keep
            // their old value and appear in neither filter.
            foreach (Dictionary<string, object> consentListEntryDict in consentList)
            {
                string id = consentListEntryDict["id"] as string;
                bool val;
                
                if (toggleState.TryGetValue(id, out val))
                {
                    consentListEntryDict["consentProvided"] = val;
                    (val ? trueFilter : falseFilter).Add(consentListEntryDict["id"] as string);
                }
            }
            
            // The whole list is written back, including entries left untouched.
            string jsonListStr = Json.Serialize(consentList);
            VALVATOR.setGdprConsentProviders(jsonListStr);
            
            Dictionary<string, object> customProperties = new Dictionary<string, object>();
            customProperties.Add("AuthorizedAdProv", trueFilter);
            customProperties.Add("ForbiddenAdProv", falseFilter);
            
            string deviceAdvertisingId = VALVATOR.getDeviceAdvertisingId();
            // The advertising id is added only when VALVATOR returns one.
            if (deviceAdvertisingId != null)
            {
                customProperties.Add("advertisingId", deviceAdvertisingId);
            }
            
            string custom = Json.Serialize(customProperties);
            
            VALVATOR.addAndSendEvent("preferences-decision", "data-protection", trigger, page, null, null,
                null, null, custom, false);
        }
        
        // The page is hidden before the age gate is told that the list was submitted.
        Main.UIManager.HidePage(cPage.ePage.G_D_P_R_SETTINGS_SCREEN);

        if (Main.UIManager.IsPageActive(cPage.ePage.AGE_GATE_SCREEN))
        {
            Main.AgeGateScreen.IBAConsentButton(cAgeGateScreen.eIBAConsent.LIST_SUBMITTED);
        }
        
    }
    
    
    private void SetTickedStateForAll(bool ticked)
    {
        // Uses the same range of 2 to total - 1 as submit, so the templates are never changed.
        int totalOptionCount = transform.GetChild(0).childCount + transform.GetChild(1).childCount;
        
        for (int i = 2 * firstInstanceIndex; i < totalOptionCount; i++)
        {
            SetTickedState(i, ticked);
        }
    }
    
    private bool GetTickedState(int grandChildIndex)
    {
        // Indices below 2 name the templates and always read as unticked.
        if (grandChildIndex >= 2 * firstInstanceIndex)
        {
            GameObject instance = GetGrandChild(grandChildIndex);
            Button buttonComponent = instance.GetComponentInChildren<Button>();
            Transform imageTransform = buttonComponent.transform.Find("Button_Sprite");
            return imageTransform.gameObject.activeSelf;
        }
        return false;
    }

    private void SetTickedState(int grandChildIndex, bool ticked)
    {
        // Indices below 2 are ignored, so the template rows keep their state.
        if (grandChildIndex >= 2 * firstInstanceIndex)
        {
            GameObject instance = GetGrandChild(grandChildIndex);
            Button buttonComponent = instance.GetComponentInChildren<Button>();
            Transform imageTransform = buttonComponent.transform.Find("Button_Sprite");
            imageTransform.gameObject.SetActive(ticked);
        }
    }

    private GameObject GetGrandChild(int grandChildIndex)
    {
        // This is the inverse of the placement in OnEnable: the low bit picks the column and the
        // halved index picks the child, so index 3 is column 1, child 1.
        Transform instanceParent = transform.GetChild(grandChildIndex & 1);
        Transform instance = instanceParent.GetChild(grandChildIndex / 2);
        return instance.gameObject;
    }

    // Layout may not have finished by the time OnEnable is called, so wait for the end of the frame
    private IEnumerator SetContentHeight(float height)
    {
        yield return new WaitForEndOfFrame();

        RectTransform rt = transform as RectTransform;
        // Only the height changes; the width keeps its current value.
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
        LayoutRebuilder.MarkLayoutForRebuild(rt);
    }
}
