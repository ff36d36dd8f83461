/*
 * Keeps the game-wide managers for other scripts: the serialized ones come from this object's
 * Inspector fields, the four plain ones are created along with the component, and each is handed
 * out through a read-only property. Start calls InitUnityIAP on the purchase manager, so anything
 * that uses InappPurchaseManager before this object's Start finds that call not yet made.
 */
using Common.Utilities;
using Database.Socket;
using Hero.Manager;
using MainMenu;
using Platforms.Publish.Notification;
using Services;
using UnityEngine;

/// <summary>
/// The scene object that holds the game-wide settings and the managers that other scripts reach through it.
/// </summary>
public class GameSingleton : Singleton<GameSingleton>
{
    /// <summary>
    /// Set only in the Inspector and read only through EnableTestTools; nothing here changes it at
    /// run time.
    /// </summary>
    [SerializeField] private bool enableTestTools;
    [SerializeField] private ItemFxTimeAnchor itemFxTimeAnchor;
    [SerializeField] private AvatarCollection avatarCollection;
    [SerializeField] private GiftCodeManager giftCodeManager;
    [SerializeField] private InappPurchaseManager inappPurchaseManager;
    [SerializeField] private Tutorial.TutorialManager tutorialManager;
    [SerializeField] private ScreenCoverManager screenCoverManager;
    [SerializeField] private UnityAdsManager unityAdsManager;

    /// <summary>
    /// Field initialisers build these four when the component is created, before Awake, so they
    /// exist even when no Inspector field is set; being readonly, they are never replaced.
    /// </summary>
    private readonly CloudDataManager _cloudDataManager = new CloudDataManager();
    private readonly AuthenticationManager _authenticationManager = new AuthenticationManager();
    private readonly BaseNotificationManager _baseNotificationManager = new BaseNotificationManager();
    private readonly HeroSkillDatatbaseManager _heroSkillDatabaseManager = new HeroSkillDatatbaseManager();

    private void Start()
    {
        // Needs inappPurchaseManager assigned in the scene, or this line throws and Start stops
        // here.
        inappPurchaseManager.InitUnityIAP();
    }

    public bool EnableTestTools => enableTestTools;

    public ItemFxTimeAnchor ItemFxTimeAnchor => itemFxTimeAnchor;

    public AvatarCollection AvatarCollection => avatarCollection;

    public GiftCodeManager GiftCodeManager => giftCodeManager;

    public InappPurchaseManager InappPurchaseManager => inappPurchaseManager;

    public Tutorial.TutorialManager TutorialManager => tutorialManager;

    public ScreenCoverManager ScreenCoverManager => screenCoverManager;

    public UnityAdsManager UnityAdsManager => unityAdsManager;

    public CloudDataManager CloudDataManager => _cloudDataManager;

    public AuthenticationManager AuthenticationManager => _authenticationManager;

    public BaseNotificationManager BaseNotificationManager => _baseNotificationManager;

    public HeroSkillDatatbaseManager HeroSkillDatabaseManager => _heroSkillDatabaseManager;
}
