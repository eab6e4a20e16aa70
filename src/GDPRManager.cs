/*
 * Drives a consent screen: one toggle flips the personalised choice held in Agree and restyles the
 * button caption, preference text, tick and panel colour to match, and the other opens and closes
 * the preferences panel. Each call inverts its own flag, so two calls restore the previous state.
 */
using UnityEngine;

public class GDPRManager : MonoBehaviour
{
    public static GDPRManager Instance;

    public bool Agree = true;
    private bool ShowPref;

    private string AcceptTextButton = "[FFFF00]AGREE & CONTINUE[-]\nPERSONALISED";
    private string DeclineTextButton = "[FFFF00]DECLINE & CONTINUE[-]\nUNPERSONALISED";
    public UILabel AcceptLabel;

    private string ManageTextButton = "MANAGE\nPREFERENCES";
    private string CloseTextButton = "CLOSE\nPREFERENCES";
    public UILabel ManageLabel;

    public UILabel PrefLabel;
    private string AgreePrefText = "Awesome! Personalisation is currently enabled, this allows us to deliver relavent personalised content and improve the game!";
    private string DeclinePrefText = "Oh no! Personalisation is currently dissabled, content dilevered to you won't be presonalised; negatively affect your experience!";
    public GameObject Check;
    public GameObject Prefs;

    public UISprite PrefBackground;
    // Use this for initialization
    void Awake()
    {
        // The first instance to wake keeps the static reference, and later copies leave it
        // pointing at the first.
        Instance = Instance == null ? this : Instance;
    }
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ChangeCheck()
    {
        // Agree starts true, but nothing sets these labels at startup, so the scene's own text
        // shows until the first call.
        if (Agree)
        {
            AcceptLabel.text = DeclineTextButton;
            PrefLabel.text = DeclinePrefText;
            Check.SetActive(false);
            Agree = false;
            PrefBackground.color = new Color32(132, 0, 0, 255);
        }
        else
        {
            AcceptLabel.text = AcceptTextButton;
            PrefLabel.text = AgreePrefText;
            Check.SetActive(true);
            Agree = true;
            PrefBackground.color = new Color32(4, 132, 0, 255);
        }
    }
    public void ShowPreferenses()
    {
        // ShowPref starts false, so the first call opens the panel.
        if(!ShowPref)
        {
            ManageLabel.text = CloseTextButton;
            Prefs.SetActive(true);
            ShowPref = true;
        } else
        {
            ManageLabel.text = ManageTextButton;
            Prefs.SetActive(false);
            ShowPref = false;
        }
    }
}
