/*
 * Holds the selected hero id, shows it in a text field and raises the static OnHeroChange event
 * whenever it is set; Awake stores the latest instance in a static field for global access.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HeroChanger : MonoBehaviour
{
    public Text TextHeroId;
    public Button BtnNextHero;
    public Button BtnPreHero;

    public delegate void HeroChangeDelegate(int heroId);

    public static event HeroChangeDelegate OnHeroChange;

    private int _heroId = 0;

    private static HeroChanger _instance;

    public static HeroChanger Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }
    private void Awake()
    {
        _instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        SetHero(_heroId);
    }

    public int HeroId
    {
        get { return _heroId; }
        set { _heroId = value; }
    }

    public void NextHero()
    {
        // Steps stop at 10 here and at 0 in PrevHero, but SetHero itself takes any id unchecked.
        if (_heroId < 10)
        {
            _heroId++;
        }

        SetHero(_heroId);
    }
    public void PrevHero()
    {
        if (_heroId > 0)
        {
            _heroId--;
        }

        SetHero(_heroId);
    }

    public void SetHero(int id)
    {
        _heroId = id;
        SetText();
        // The null check skips the call when nothing has subscribed.
        if (OnHeroChange != null)
        {
            OnHeroChange.Invoke(_heroId);
        }

    }

    void SetText()
    {
        TextHeroId.text = "BaseHero : " + HeroId;
    }
}
