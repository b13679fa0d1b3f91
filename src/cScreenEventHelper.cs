/*
 * Tracks the current page and an interval timer. Setting LastButton records the timer's value, and
 * BeginPage resets everything.
 */
using ScreenTiming;

public class cScreenEventHelper {

  public cPage.ePage LastPage;
  public sInterval LastButtonTime = sInterval.ZERO;
  string m_LastButton;
  public sInterval Timer = sInterval.ZERO;

  public cScreenEventHelper() {
  }

  public void BeginPage(cPage.ePage page) {
    LastPage = page;
    m_LastButton = null;
    LastButtonTime = sInterval.ZERO;
    Timer = sInterval.ZERO;
  }

  public string LastButton {
    get {
      return m_LastButton;
    }
    set {
      m_LastButton = value;
      // sInterval is a struct, so this copies the timer's current values.
      LastButtonTime = Timer;
    }
  }
}
