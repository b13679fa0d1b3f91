using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

// class for code entry screen from the main menu

public class cCouponEntryScreen : MonoBehaviour, IAwake
{
    [SerializeField]
    private String m_Code;
    public TextMeshProUGUI m_CodeText;
    private TouchScreenKeyboard m_Keyboard;
    private Boolean m_bCharacterEntered = false;
    private cSpeedString m_SpeedString = new cSpeedString(64);
    public String m_HighlightHexColor = "#00DFFFAA"; // default to glow blue opaqueness AA
    private Boolean m_bForceUpdateText = false;
    private Int32 m_nMaxCodeCharacterCount = 20;   
    
    public void OnAwake()
    {
        // save pointer to singleton
        Main.CouponEntryScreen = this;

        // we are now fully initialised
        Main.ClassInitialised(this);
    }

    void OnEnable()
    {
        // clear entered flag ready for first character entered
        m_bCharacterEntered = false;
        m_Code = String.Empty;
        OpenKeyboard(" ");
        SetCodeTextWithHighlight();

        // only allows enter input, not showing the keyboard allows for controller input
        TouchScreenKeyboard.hideInput = true;
    }

    void Update()
    {
        // don’t do anything if text has been changed from converting
        if (Main.CouponHelper.UpdateCouponConversionScreen() == false)
        {
            // update coupon code
            UpdateCodeEntry();
        }
    }   
    
    void UpdateCodeEntry()
    {
        if (m_Keyboard == null)
        {
            return;
        }

        // need to get rid of initial space
        if (m_bCharacterEntered == false)
        {
            if (String.Compare(m_Keyboard.text, " ") != 0)
            {
                String lastCharacter = m_Keyboard.text;

                // on android this contains all characters
                // on iOS just the single character is emmitted, but just in case, drop the initial space and keep the rest
                if (lastCharacter.Length > 1)
                {
                    lastCharacter = lastCharacter.Trim();
                }

                if (WithinCodeCharacterSet(lastCharacter))
                {
                    m_Keyboard.text = lastCharacter.ToUpperInvariant();
                    m_bCharacterEntered = true;
                    m_bForceUpdateText = true;
                }
                else
                {
                    m_Keyboard.text = " ";
                }
            }
        }

        if (m_bCharacterEntered == false)
        {
            // if enter is pressed then close dialog and don’t bother trying to validate as there are no characters
            if (m_Keyboard.done == true)
            {
                CloseKeyboard();
            }
            return;
        }

        // check for invalid characters entered
        if (String.Compare(m_Code, m_Keyboard.text) != 0 || m_bForceUpdateText == true)
        {
            // don’t allow an unlimited number of characters
            if (m_Keyboard.text.Length > m_nMaxCodeCharacterCount)
            {
                m_Keyboard.text = m_Keyboard.text.Substring(0, m_nMaxCodeCharacterCount);
            }

            //only set the code if within character set
            if (WithinCodeCharacterSet(m_Keyboard.text) || m_Keyboard.text == String.Empty)
            {
                m_Code = m_Keyboard.text.ToUpperInvariant();
            }

            // ensure that soft input hasn't changed the text of the input field to something beyond our control
            m_Keyboard.text = m_Code;

            m_CodeText.SetText(m_Code);
            m_bForceUpdateText = false;
        }

        // close soft keyboard if done is pressed
        if (m_Keyboard.done)
        {
            CloseKeyboard();
        }
    }

    private void OpenKeyboard(String text = " ")
    {
        if (m_Keyboard == null)
        {
            TouchScreenKeyboardType keyboardType = TouchScreenKeyboardType.Default;

#if UNITY_ANDROID
            keyboardType = TouchScreenKeyboardType.OneTimeCode; // allows auto copy and paste from SMS messages
#endif

#if UNITY_EDITOR
            // Android code doesn’t work well in Android Studios - it hides the keyboard
            keyboardType = TouchScreenKeyboardType.ASCIICapable;
#endif

            m_Keyboard = TouchScreenKeyboard.Open(text, keyboardType, false, false, false, false);
        }
    }

    private void CloseKeyboard()
    {
        // NOTE: according to the documentation this method actually deletes the keyboard, so once
        // this happens it is neccessary to create a new keyboard for additional text entry
        if (m_Keyboard != null)
        {
            m_Keyboard.active = false;
            m_Keyboard = null;
        }
    }

    private void SetCodeTextWithHighlight()
    {
        m_SpeedString.Clear();
        m_SpeedString.Append("<mark=");
        m_SpeedString.Append(m_HighlightHexColor);
        m_SpeedString.Append(">");
        m_SpeedString.Append(m_Code);
        m_SpeedString.Append("</mark>");
        m_CodeText.SetText(m_SpeedString.string_base);
    }

    public void OnCloseButtonPressed()
    {
        CloseKeyboard();
        Close();
    }

    public void OnConvertButtonPressed()
    {
        // close & reset soft keyboard
        CloseKeyboard();        

        // don’t process empty strings
        string code = m_Code.Trim();
        if (code == String.Empty)
        {
            Close();
            return;
        }

        // only process the attempted conversion when online
        if (VALVATOR.isOnline())
        {
            Main.CouponHelper.StartConversion(code);
        }
        else 
        {
            // show the offline popup when the player attempts to convert
            Main.UIManager.ShowPage(cPage.ePage.INTERNET_CONNECTION_SCREEN);
        }
    }

    public void OnTextPressed()
    {
        // restart text entry so that textfield returns to populated state
        if (m_bCharacterEntered == true)
        {
            OpenKeyboard(m_Code);
        }
        else
        {
            OpenKeyboard(" ");
            SetCodeTextWithHighlight();
        } 
    }

    private void Close()
    {
        Main.UIManager.HidePage(cPage.ePage.COUPON_ENTRY_POPUP_SCREEN);
    }

    private Boolean WithinCodeCharacterSet(String text)
    {
        return Regex.IsMatch(text, "^[0-9A-Za-z]+$");
    }
}
