/*
 * Runs the first-launch sequence of consent screens: an age gate with a scrolling year wheel, an
 * optional gender choice, and an advertising consent screen in an "all" or "new" variant.
 * ShowNextGate uses the gate just finished and VALVATOR queries to pick the next screen. Each
 * answer handler records the choice and calls it again, and Close runs once nothing is left.
 * ShowGate toggles the holder objects and, for the age gate, rebuilds the year list and the nine
 * recycled wheel elements. OnScrollChanged, the drag and button handlers and Update share the
 * scroll target and flags that snap the wheel to whole elements.
 */
using MiniJSON;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class cAgeGateScreen : MonoBehaviour
{
    #region Enums
    /// <summary>
    /// Declared in order so ShowNextGate can compare with &lt;: each check only runs when the
    /// finished gate comes before it.
    /// </summary>
    private enum eGate
    {
        NONE,
        AGE,
        GENDER,
        IBA,
        IBA_NEW
    }
    public enum eGender
    {
        MALE,
        FEMALE,
        NONE
    }

    public enum eIBAConsent
    {
        NO,
        YES,
        LIST_SUBMITTED
    }
    #endregion
    #region PublicMemberVariables
    public GameObject[] m_AgeHolders;
    public GameObject[] m_GenderHolders;
    public GameObject[] m_IBAHolders;
    public GameObject m_IBADescriptionAll;
    public GameObject m_IBADescriptionNew;

    public RectTransform m_Content;
    public ScrollRect m_ScrollRect;

    /// <summary>
    /// Index in m_Years of the -1 placeholder entry, which is shown as "- - - -" and cannot be
    /// confirmed.
    /// </summary>
    private int m_nCutoffIndex;

    public AnimationCurve m_ElementFontSizeCurve;
    public AnimationCurve m_ElementAlphaCurve;

    /// <summary>
    /// Full height of the nine-element wheel. An element further than half of this from the wheel
    /// centre is wrapped to the other end.
    /// </summary>
    private float m_fContentSize;
    /// <summary>
    /// Content y position that Update steers toward while m_bGoToTarget is set.
    /// </summary>
    private float m_fTargetScroll;

    private bool m_bDragging = false;
    private bool m_bGoToTarget = false;

    private bool m_bDownButtonPressed = false;
    private bool m_bUpButtonPressed = false;

    /// <summary>
    /// Counts down from 0.5 s while a direction button is held. At zero the wheel starts scrolling
    /// continuously.
    /// </summary>
    private float m_fDirectionButtonPressedTimer;
    public GameObject m_OKButton;
    public GameObject m_DisabledOKButton;

    public List<RectTransform> m_ScrollListElements = new List<RectTransform>();
    private List<TextMeshProUGUI> m_ElementsText = new List<TextMeshProUGUI>();
    /// <summary>
    /// One entry per wheel element, holding that element's index into m_Years.
    /// </summary>
    public List<int> m_ElementsValues = new List<int>();
    private List<int> m_Years = new List<int>();
    #endregion
    #region MemberVars
    public float m_fElementSize = 120f;
    private int m_nElementCount = 9;

    /// <summary>
    /// Index into the element lists (not into m_Years) of the element nearest the centre. 4 is the
    /// middle of nine.
    /// </summary>
    private int m_nSelectedIndex = 4;
    private Color m_Color = Color.white;

    #endregion
    #region UnityMessages

    //---------------------------------------------------------------------------
    private void Awake()
    {
        Main.AgeGateScreen = this;
        Main.ClassInitialised(this);

        // With nine elements of 120 this is 1080.
        m_fContentSize = m_nElementCount * m_fElementSize;
    }

    private void OnEnable()
    {
        // When no gate is needed the screen closes at once. The scroll update that follows applies
        // the font and alpha curves to the freshly placed elements.
        if (!ShowNextGate(eGate.NONE))
        {
            Close();
        }
        OnScrollChanged(Vector2.zero);
    }
    #endregion

    //=============================================================================================
    #region Age
    public static bool MustShowAgeGate()
    {
        // Result 2 always shows the gate. Result 1 shows it only until Close has marked the
        // AGEGATE FTUE complete.
        int consentResult = VALVATOR.mustShowAgeGate();

        return consentResult == 2 ||
                consentResult == 1 && !Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.AGEGATE);
    }

    public void ShowIBAPreferences()
    {
        // Results 1 and 2 log the preferences question as initial or updated. Any other result
        // opens the settings page without an event.
        int consentResult = VALVATOR.mustShowGdprConsent();

        switch (consentResult)
        {
            case 1:
                VALVATOR.addAndSendEvent("preferences-question", "data-protection", "auto", "initial");
                break;
            case 2:
                VALVATOR.addAndSendEvent("preferences-question", "data-protection", "auto", "updated");
                break;
        }

        Main.UIManager.ShowPage(cPage.ePage.G_D_P_R_SETTINGS_SCREEN);
    }
    #endregion

    //=============================================================================================
    #region Implementation
    private bool ShowNextGate(eGate currentGate)
    {
        // From NONE only the age check runs here. The gender check below needs currentGate to be
        // exactly AGE, so gender is asked only right after the age answer.
        if (currentGate < eGate.AGE)
        {
            if (MustShowAgeGate())
            {
                VALVATOR.addEvent("sharing-question", "app-features");
                ShowGate(eGate.AGE);
                return true;
            }
        }

        if (currentGate == eGate.AGE)
        {
            if (VALVATOR.mustShowGenderGate())
            {
                VALVATOR.addEvent("gender-question", "app-features");
                ShowGate(eGate.GENDER);
                return true;
            }
        }

        // Reached from NONE, AGE or GENDER. Finishing IBA or IBA_NEW falls through to false, so
        // the caller closes.
        if (currentGate < eGate.IBA)
        {
            int consentResult = VALVATOR.mustShowGdprConsent();

            switch (consentResult)
            {
                case 1:
                    VALVATOR.addAndSendEvent("consent-question", "data-protection", "auto", "initial");
                    ShowGate(eGate.IBA);
                    return true;
                case 2:
                    VALVATOR.addAndSendEvent("consent-question", "data-protection", "auto", "updated");
                    ShowGate(eGate.IBA_NEW);
                    return true;
            }
        }

        return false;
    }

    private void ShowGate(eGate gate)
    {
        // Sets are used so that an object listed for several gates is only activated: ExceptWith
        // removes the current gate's objects from the set to hide.
        HashSet<GameObject> holders = new HashSet<GameObject>();
        HashSet<GameObject> gateHolders = new HashSet<GameObject>();

        holders.UnionWith(m_AgeHolders);
        holders.UnionWith(m_GenderHolders);
        holders.UnionWith(m_IBAHolders);

        holders.Add(m_IBADescriptionAll);
        holders.Add(m_IBADescriptionNew);

        switch (gate)
        {
            case eGate.AGE:
                gateHolders.UnionWith(m_AgeHolders);
                break;
            case eGate.GENDER:
                gateHolders.UnionWith(m_GenderHolders);
                break;
            case eGate.IBA:
                gateHolders.UnionWith(m_IBAHolders);
                gateHolders.Add(m_IBADescriptionAll);
                break;
            case eGate.IBA_NEW:
                gateHolders.UnionWith(m_IBAHolders);
                gateHolders.Add(m_IBADescriptionNew);
                break;
        }

        holders.ExceptWith(gateHolders);

        foreach (GameObject holder in holders)
        {
            holder.SetActive(false);
        }
        foreach (GameObject gateHolder in gateHolders)
        {
            gateHolder.SetActive(true);
        }

        if (gate == eGate.IBA || gate == eGate.IBA_NEW)
        {
            // Swapping the description variants changes the content size, so their shared parent
            // layout is rebuilt.
            LayoutRebuilder.MarkLayoutForRebuild(this.m_IBADescriptionAll.transform.parent as RectTransform);
        }

        if(gate == eGate.AGE)
        {
            // Resets the wheel: middle element selected, content at the origin, target zero and
            // inertia stopped.
            m_nSelectedIndex = 4;

            m_Content.anchoredPosition = new Vector2(0, 0);
            m_fTargetScroll = 0;
            m_ScrollRect.velocity = new Vector2(0f, 0f);

            m_Years.Clear();
            m_ElementsValues.Clear();
            m_ElementsText.Clear();

            // Years run from 100 years before the current year up to the current year.
            Point2 yearRange = new Point2();
            yearRange.y = DateTime.Now.Year;
            yearRange.x = yearRange.y - 100;

            //cutoff year
            int cutoffStart = yearRange.y - 49;
            //generate years, adds in cutoff year
            for (int i = 0; i < 101; i++)
            {
                m_Years.Add(yearRange.x + i);
                if (yearRange.x + i == cutoffStart)
                {
                    m_Years.Add(-1);
                    m_nCutoffIndex = m_Years.Count - 1;
                }
            }

            // id runs 4..-4, so element 0 sits four slots above centre showing m_nCutoffIndex+4,
            // and element 8 sits four below showing m_nCutoffIndex-4. The centre element 4 starts
            // on the placeholder, and later years are above.
            for (int i = 0; i < m_nElementCount; i++)
            {
                int id = 4 - i;
                m_ElementsValues.Add(m_nCutoffIndex + id);
                m_ScrollListElements[i].anchoredPosition = new Vector3(0, id * m_fElementSize, 0f);
                m_ElementsText.Add(m_ScrollListElements[i].GetComponentInChildren<TextMeshProUGUI>());
                // The placeholder is detected by its index, so its -1 value is never printed.
                m_ElementsText[i].SetText(m_ElementsValues[i] == m_nCutoffIndex  ? "- - - -" : m_Years[m_ElementsValues[i]].ToString());
            }
        }
        else
        {
            // The other gates do not use the wheel's OK button, so both variants are hidden.
            m_OKButton.SetActive(false);
            m_DisabledOKButton.SetActive(false);
        }
    }

    public void OnScrollChanged(Vector2 scroll)
    {
        // The list is empty until the age gate has been built, so earlier scroll events do
        // nothing.
        if (m_ElementsValues.Count > 0)
        {
            float fLowest = 1f;
            int nNewIndex = m_nSelectedIndex;

            for (int i = 0; i < m_nElementCount; i++)
            {

                // Element offset from the wheel centre, with the current content scroll added.
                float fDistToContentMid = m_Content.anchoredPosition.y + m_ScrollListElements[i].anchoredPosition.y;

                // Example with 1080 content: an element at 480 with content scrolled to 70 is at
                // 550, which is over 540. It jumps to -600 and shows a value nine below its old
                // one, one below the current bottom element. Subtracting nine, the element count,
                // keeps the wheel consecutive.
                if (fDistToContentMid > m_fContentSize * 0.5f)
                {
                    m_ScrollListElements[i].anchoredPosition = new Vector3(0, m_ScrollListElements[i].anchoredPosition.y - m_fContentSize, 0);
                    m_ElementsValues[i] -= 9;
                    // Wraps around the year list, e.g. 3 - 9 = -6 becomes 96 with 102 entries, so
                    // the wheel is circular.
                    if (m_ElementsValues[i] <= -1)
                    {
                        m_ElementsValues[i] += m_Years.Count;
                    }
                    m_ElementsText[i] .SetText( m_ElementsValues[i] == m_nCutoffIndex ? "- - - -" : m_Years[m_ElementsValues[i]].ToString());
                }
                else if (fDistToContentMid < -m_fContentSize * 0.5f)
                {
                    m_ScrollListElements[i].anchoredPosition = new Vector3(0, m_ScrollListElements[i].anchoredPosition.y + m_fContentSize, 0);
                    m_ElementsValues[i] += 9;
                    // Same wrap in the other direction: 100 + 9 = 109 becomes 7.
                    if (m_ElementsValues[i] >= m_Years.Count)
                    {
                        m_ElementsValues[i] -= m_Years.Count;
                    }
                    m_ElementsText[i].SetText( m_ElementsValues[i] == m_nCutoffIndex ? "- - - -" : m_Years[m_ElementsValues[i]].ToString());
                }

                // 0 at the centre and 1 at half the wheel height. The smallest value picks the
                // selected element, and both curves are evaluated on it.
                float fProgress = Mathf.Abs(fDistToContentMid) / (m_fContentSize * 0.5f);
                if (fProgress < fLowest)
                {
                    fLowest = fProgress;
                    nNewIndex = i;
                }

                m_Color = m_ElementsText[i].color;
                m_Color.a = m_ElementAlphaCurve.Evaluate(fProgress);
                m_ElementsText[i].color = m_Color;

                // The curve output is scaled by 100 to get the font size.
                m_ElementsText[i].fontSize = m_ElementFontSizeCurve.Evaluate(fProgress) * 100;
            }

            // The sound and OK button state only change when a different element becomes centred.
            if (nNewIndex != m_nSelectedIndex)
            {
                m_nSelectedIndex = nNewIndex;

                Main.AudioManager.TryPlaySound(cAudioManager.eSound.SCROLL_TICK);

                // When the placeholder is centred, only the disabled OK button is shown.
                if (m_Years[m_ElementsValues[m_nSelectedIndex]] == -1)
                {
                    if (m_OKButton.activeSelf)
                    {
                        m_OKButton.SetActive(false);
                    }
                    if (!m_DisabledOKButton.activeSelf)
                    {
                        m_DisabledOKButton.SetActive(true);
                    }
                }
                else
                {
                    if (!m_OKButton.activeSelf)
                    {
                        m_OKButton.SetActive(true);
                    }
                    if (m_DisabledOKButton.activeSelf)
                    {
                        m_DisabledOKButton.SetActive(false);
                    }
                }
            }
        }
    }

    public void OnDragStart()
    {
        m_bDragging = true;
        m_bGoToTarget = false;
    }

    public void OnDragEnd()
    {
        m_bDragging = false;

        // A slow release snaps at once. A fast flick clears the target so Update waits for inertia
        // to fall below 100 before snapping.
        if (Mathf.Abs(m_ScrollRect.velocity.y) < 100f)
        {
            CalculateTargetScroll();
        }
        else
        {
            m_bGoToTarget = false;
        }
    }

    private void CalculateTargetScroll()
    {
        // C# % keeps the dividend's sign, so this is negative for negative positions, hence the
        // two branches below.
        float fDistFromSnapPos = m_Content.anchoredPosition.y % m_fElementSize;

        // Example with 120 elements: 250 gives remainder 10 and target 240, while 300 gives 60 and
        // target 360. Likewise -250 gives -10 and target -240, and -300 gives -60 and target -360,
        // so the half-way point rounds away from zero.
        if (m_Content.anchoredPosition.y > 0)
        {
            //  player will be snapping 'down'
            if (fDistFromSnapPos < m_fElementSize * 0.5f)
            {
                //  target the prev element
                m_fTargetScroll = m_Content.anchoredPosition.y - fDistFromSnapPos;
            }
            else
            {
                //  target the new element
                m_fTargetScroll = m_Content.anchoredPosition.y + (m_fElementSize - fDistFromSnapPos);
            }
        }
        else
        {
            //  player will be snapping 'up'
            if (fDistFromSnapPos > -m_fElementSize * 0.5f)
            {
                //  target the prev element
                m_fTargetScroll = m_Content.anchoredPosition.y - fDistFromSnapPos;
            }
            else
            {
                // Targets the next element one full step further negative.
                m_fTargetScroll = m_Content.anchoredPosition.y + (-m_fElementSize - fDistFromSnapPos);
            }
        }
        // Update now steers the content to the target until a drag begins.
        m_bGoToTarget = true;
    }

    private void Update()
    {
        if (!m_bDragging)
        {
            if (m_bGoToTarget)
            {
                // Velocity eases 25% per frame toward four times the remaining distance, so it
                // slows as the content nears the target.
                float fSnapDistance = m_fTargetScroll - m_Content.anchoredPosition.y;
                m_ScrollRect.velocity = new Vector2(0, Mathf.Lerp(m_ScrollRect.velocity.y, fSnapDistance * 4f, 0.25f));
            }
            else if (Mathf.Abs(m_ScrollRect.velocity.y) < 100f)
            {

                //  player is not changing inputs anymore, calculate new target snap position
                CalculateTargetScroll();
            }

            // A held button first relies on the one-step target set on press. After 0.5 s the
            // constant velocity below overrides the snap velocity set above in the same frame.
            if (m_bDownButtonPressed || m_bUpButtonPressed)
            {
                m_fDirectionButtonPressedTimer -= Time.deltaTime;
                if (m_fDirectionButtonPressedTimer <= 0f)
                {
                    // Holding both buttons cancels out to zero velocity.
                    int nSlideDir = 0;
                    if (m_bDownButtonPressed)
                    {
                        nSlideDir++;
                    }
                    if (m_bUpButtonPressed)
                    {
                        nSlideDir--;
                    }

                    m_ScrollRect.velocity = new Vector2(0f, nSlideDir * 400f);
                }
            }
        }
    }

    public void OnUpButtonPressed()
    {
        // Snaps to the nearest element, then moves the target one element lower in content y. A
        // tap shorter than 0.5 s only makes this single step.
        CalculateTargetScroll();
        m_fTargetScroll -= m_fElementSize;
        m_fDirectionButtonPressedTimer = 0.5f;
        m_bUpButtonPressed = true;
    }

    public void OnUpButtonReleased()
    {
        m_bUpButtonPressed = false;

        // The target is recomputed from the wheel's current position only if continuous scrolling
        // had begun. Otherwise the one-step target stays.
        if (m_fDirectionButtonPressedTimer <= 0f)
        {
            CalculateTargetScroll();
        }
    }

    public void OnDownButtonPressed()
    {
        CalculateTargetScroll();
        m_fTargetScroll += m_fElementSize;
        m_fDirectionButtonPressedTimer = 0.5f;
        m_bDownButtonPressed = true;
    }

    public void OnDownButtonReleased()
    {
        m_bDownButtonPressed = false;

        if (m_fDirectionButtonPressedTimer <= 0f)
        {
            CalculateTargetScroll();
        }
    }

    #endregion

    //=============================================================================================
    #region OnButtonFunctions
    //-------------------------------------------------------------------------
    //  called by the 'OKButton' game object
    public void SelectButton()
    {
        // Inertia is stopped and the content placed on the snapped position before the selection
        // is read.
        m_ScrollRect.StopMovement();
        CalculateTargetScroll();
        m_Content.anchoredPosition = new Vector2(0, m_fTargetScroll);

        // Confirming the placeholder does nothing, and the gate stays open.
        if (m_Years[m_ElementsValues[m_nSelectedIndex]] != -1)
        {
            // Holds the chosen year from m_Years, which is passed as the birth year.
            int age = m_Years[m_ElementsValues[m_nSelectedIndex]];
            VALVATOR.setUserBirthYear(age);
            // Passing AGE lets ShowNextGate consider the gender gate next.
            if (!ShowNextGate(eGate.AGE))
            {
                Close();
            }
        }
    }

    //-------------------------------------------------------------------------
    //  called by the yes/no depending on gender
    public void GenderButton(eGender gender)
    {
        VALVATOR.AgeGateGender newGender;
        // NONE and any other value map to None.
        switch (gender)
        {
            case eGender.MALE:
                newGender = VALVATOR.AgeGateGender.Male;
                break;
            case eGender.FEMALE:
                newGender = VALVATOR.AgeGateGender.Female;
                break;
            default:
                newGender = VALVATOR.AgeGateGender.None;
                break;
        }
        VALVATOR.setUserGender(newGender);

        // Passing GENDER skips the age and gender checks, so only the consent gate can follow.
        if (!ShowNextGate(eGate.GENDER))
        {
            Close();
        }
    }

    public void IBAConsentButton(eIBAConsent consent)
    {
        // LIST_SUBMITTED only advances. YES and NO record a decision event.
        if (consent != eIBAConsent.LIST_SUBMITTED)
        {
            string subtype = (VALVATOR.mustShowGdprConsent() == 1) ? "initial" : "updated";
            string decision = (consent == eIBAConsent.YES) ? "accept" : "decline";
            // Expected to be a JSON list of provider objects, each with an "id". Null or empty
            // skips both the provider update and the event.
            string providers = VALVATOR.getGdprConsentProviders(1);

            if (!string.IsNullOrEmpty(providers))
            {
                List<object> list = Json.Deserialize(providers) as List<object>;
                bool value = (consent == eIBAConsent.YES ? true : false);
                List<string> ids = new List<string>();
                // Every provider gets the same consent flag, and their ids are collected for the
                // event.
                foreach (Dictionary<string, object> c in list)
                {
                    ids.Add(c["id"] as string);
                    c["consentProvided"] = value;
                }
                providers = Json.Serialize(list);
                VALVATOR.setGdprConsentProviders(providers);

                Dictionary<string, object> validData;
                // On YES all ids go to AuthorizedAdProv, and on NO to ForbiddenAdProv. The other
                // list is sent empty.
                validData = new Dictionary<string, object> { { "AuthorizedAdProv", (consent == eIBAConsent.YES ? ids : new List<string>()) }, { "ForbiddenAdProv", (consent == eIBAConsent.YES ? new List<string>() : ids) } };
                string id = VALVATOR.getDeviceAdvertisingId();
                // The advertising id is added only when one is returned.
                if(id != null)
                {
                    validData.Add("advertisingId", id);
                }

                string json = Json.Serialize(validData);

                VALVATOR.addAndSendEvent("consent-decision", "data-protection", "auto", subtype, null, null, decision, null, json);
            }
        }

        // IBA is not below IBA, so this returns false here and the screen closes.
        if (!ShowNextGate(eGate.IBA))
        {
            Close();
        }
    }

    //-------------------------------------------------------------------------
    private void Close()
    {
        // The flag is set and saved only once. MustShowAgeGate reads it on later launches.
        if (!Main.SaveDataPlayer.IsFTUETypeComplete(Enums.eFTUETypes.AGEGATE))
        {
            Main.SaveDataPlayer.SetFTUETypeComplete(Enums.eFTUETypes.AGEGATE);
            Main.SaveDataManager.SaveGame();
        }

        Main.UIManager.HidePage(cPage.ePage.AGE_GATE_SCREEN);

        // The game manager is told after the page is hidden.
        Main.GameManager.AgeGateClosed();
    }
    #endregion
}
