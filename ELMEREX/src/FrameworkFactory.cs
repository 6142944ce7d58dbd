/*
 * Turns short lowercase names into fresh view, presenter and model objects, and records which
 * views belong to which presenter. GetView, GetPresenter and GetModel each run a string switch
 * over one family of constants, those ending in V, P or M. Each returns a new object when a name
 * matches and null for anything else. GloblInit gives PresenterMgr.Instance, once per presenter
 * group, the presenter name, the list of view names it owns, a name that also has a GetModel case,
 * one view name and a true flag. Because the P, M and V constants of one group hold the same text,
 * one string reaches all three switches.
 */
using System.Collections.Generic;
using ELMEREX;

/// <summary>
/// Has no fields, only constants and static methods, so no instance is needed to use it.
/// </summary>
public class FrameworkFactory {
    /// <summary>
    /// Each screen group declares a P, M and V constant with the same text, e.g. "mission" for
    /// MissionP, MissionM and MissionV. The suffix only decides which switch uses the constant. So
    /// a text must be unique among the constants of one suffix, but the same text is shared across
    /// suffixes.
    /// </summary>
    public const string DefaultItemP = "defaultitem";
    public const string DefaultItemM = "defaultitem";
    public const string DefaultItemV = "defaultitem";
    public const string MiBaoP = "mibao";
    public const string MiBaoM = "mibao";
    public const string MiBaoV = "mibao";
    public const string NiuDanP = "niudan";
    public const string NiuDanM = "niudan";
    public const string NiuDanV = "niudan";
    /// <summary>
    /// NiuDanBgV has no P or M partner. GloblInit lists it among the NiuDan presenter's views and
    /// also passes it as that registration's fourth argument instead of NiuDanV.
    /// </summary>
    public const string NiuDanBgV = "niudanbg";
    public const string BulletinBoadrdP = "bulletinboard";
    public const string BulletinBoadrdM = "bulletinboard";
    public const string BulletinBoadrdV = "bulletinboard";
    public const string PracticeP = "practice";
    public const string PracticeM = "practice";
    public const string PracticeV = "practice";
    public const string RoomP = "room";
    public const string RoomM = "room";
    public const string RoomV = "room";
    /// <summary>
    /// InviteV is a view with no presenter or model of its own. GloblInit lists it under RoomP, so
    /// it is reached through the Room presenter.
    /// </summary>
    public const string InviteV = "invite";
    public const string SeasonShopP = "seasonshop";
    public const string SeasonShopM = "seasonshop";
    public const string SeasonShopV = "seasonshop";
    public const string SeasonIntroP = "seasonintro";
    public const string SeasonIntroM = "seasonintro";
    public const string SeasonIntroV = "seasonintro";
    public const string FriendP = "friend";
    public const string FriendM = "friend";
    public const string FriendV = "friend";
    /// <summary>
    /// Like SearchV and the three chat views below, this view has no P or M constant and is
    /// registered under the Friend presenter in GloblInit.
    /// </summary>
    public const string OtherUserInformationV = "otherinformation";
    public const string SearchV = "search";
    public const string ChatV = "chat";
    public const string ChatListV = "chatlist";
    public const string ChatSettingV = "chatsetting";
    public const string PveP = "pve";
    public const string PveM = "pve";
    public const string PveV = "pve";
    public const string ObserverFightP = "observerfight";
    public const string ObserverFightM = "observerfight";
    public const string ObserverFightV = "observerfight";
    public const string NoticeP = "notice";
    public const string NoticeM = "notice";
    public const string NoticeV = "notice";
    public const string MissionP = "mission";
    public const string MissionM = "mission";
    public const string MissionV = "mission";
    /// <summary>
    /// MissionUpdateV has no presenter or model of its own and is owned by the Mission presenter in
    /// GloblInit.
    /// </summary>
    public const string MissionUpdateV = "missionupdate";
    public const string SeasonRankingP = "seasonranking";
    public const string SeasonRankingM = "seasonranking";
    public const string SeasonRankingV = "seasonranking";
    public const string SeasonRewardP = "seasonreward";
    public const string SeasonRewardM = "seasonreward";
    public const string SeasonRewardV = "seasonreward";
    public const string SeasonP = "season";
    public const string SeasonM = "season";
    public const string SeasonV = "season";
    public const string PopMenuP = "popmenu";
    public const string PopMenuM = "popmenu";
    public const string PopMenuV = "popmenu";
    /// <summary>
    /// InformationV, RenameV, RedesV and LvUpV have no presenter or model of their own; GloblInit
    /// registers all four under PopMenuP. The text "information" builds UserInformationView, which
    /// is a different view from the one built for "otherinformation".
    /// </summary>
    public const string InformationV = "information";
    public const string RenameV = "rename";
    public const string RedesV = "redes";
    public const string LvUpV = "lvup";
    public const string GuideFinishP = "guidefinish";
    public const string GuideFinishM = "guidefinish";
    public const string GuideFinishV = "guidefinish";
    public const string BlockLayoutP = "blocklayout";
    public const string BlockLayoutM = "blocklayout";
    public const string BlockLayoutV = "blocklayout";
    public const string GuideFightP = "guidefight";
    public const string GuideFightM = "guidefight";
    public const string GuideFightV = "guidefight";
    public const string DiceP = "dice";
    public const string DiceM = "dice";
    public const string DiceV = "dice";
    public const string TowerP = "tower";
    public const string TowerM = "tower";
    public const string TowerV = "tower";
    public const string RoleP = "role";
    public const string RoleM = "role";
    public const string RoleV = "role";
    public const string SettingP = "setting";
    public const string SettingM = "setting";
    public const string SettingV = "setting";
    public const string FinishP = "finish";
    public const string FinishM = "finish";
    public const string FinishV = "finish";
    public const string BattleLoadingP = "battleloading";
    public const string BattleLoadingM = "battleloading";
    public const string BattleLoadingV = "battleloading";
    public const string NetTipsP = "nettips";
    public const string NetTipsM = "nettips";
    public const string NetTipsV = "nettips";
    public const string PrefabP = "prefab";
    public const string PrefabM = "prefab";
    public const string PrefabV = "prefab";
    public const string TipsP = "tips";
    public const string TipsM = "tips";
    public const string TipsV = "tips";
    public const string MailP = "mail";
    public const string MailM = "mail";
    public const string MailV = "mail";
    public const string UserP = "user";
    public const string UserM = "user";
    public const string UserV = "user";
    public const string LoginP = "login";
    public const string LoginM = "login";
    public const string LoginV = "login";
    public const string MainP = "main";
    public const string MainM = "main";
    public const string MainV = "main";
    public const string MatchP = "match";
    public const string MatchM = "match";
    public const string MatchV = "match";
    /// <summary>
    /// RoomSettingV belongs to the Match presenter in GloblInit, not to RoomP, even though its name
    /// starts with Room.
    /// </summary>
    public const string RoomSettingV = "roomsetting";
    /// <summary>
    /// System has a presenter and a model name but no view constant, so its GloblInit registration
    /// passes an empty view list.
    /// </summary>
    public const string SystemP = "system";
    public const string SystemM = "system";
    public const string FightP = "fight";
    public const string FightM = "fight";
    public const string FightV = "fight";
    /// <summary>
    /// The text "newplayerguide" differs from the Guide prefix of these constants. All three Get
    /// methods map it to the NewPlayerGuide classes.
    /// </summary>
    public const string GuideP = "newplayerguide";
    public const string GuideM = "newplayerguide";
    public const string GuideV = "newplayerguide";


    // ========================================================================================
    public static BaseView GetView(string name)
    {
        // Starts as null so that a name no case matches comes back as null. A null name matches no
        // case in a C# string switch and also ends in default.
        BaseView view = null;
        // Each case label is a const string, so a new V constant whose text equals an existing one
        // would give two identical case labels and stop compilation. A new view needs both a
        // constant and a case here.
        switch (name)
        {
        // Example: GetView("defaultitem") matches DefaultItemV and returns a new DefaultItemView.
        // Every call builds a new object; nothing is cached here.
        case DefaultItemV:
            view = new DefaultItemView();
            break;
        case MiBaoV:
            view = new MiBaoView();
            break;
        case NiuDanV:
            view = new NiuDanView();
            break;
        // NiuDanBgV is a separate view of the NiuDan group, built by its own class next to
        // NiuDanView.
        case NiuDanBgV:
            view = new NiuDanBgView();
            break;
        case BulletinBoadrdV:
            view = new BulletinBoadrdView();
            break;
        case PracticeV:
            view = new PracticeView();
            break;
        case RoomV:
            view = new RoomView();
            break;
        case InviteV:
            view = new InviteView();
            break;
        // The text "otherinformation" builds OtherInformationView, while "information" further
        // down builds UserInformationView; the two names lead to different classes.
        case OtherUserInformationV:
            view = new OtherInformationView();
            break;
        case SearchV:
            view = new SearchView();
            break;
        case SeasonShopV:
            view = new SeasonShopView();
            break;
        case ChatV:
            view = new ChatView();
            break;
        case ChatListV:
            view = new ChatListView();
            break;
        case ChatSettingV:
            view = new ChatSettingView();
            break;
        case SeasonIntroV:
            view = new SeasonIntroView();
            break;
        case FriendV:
            view = new FriendView();
            break;
        case PveV:
            view = new PveView();
            break;
        case ObserverFightV:
            view = new ObserverFightView();
            break;
        case NoticeV:
            view = new NoticeView();
            break;
        case MissionV:
            view = new MissionView();
            break;
        case MissionUpdateV:
            view = new MissionUpdateView();
            break;
        case SeasonRankingV:
            view = new SeasonRankingView();
            break;
        case SeasonRewardV:
            view = new SeasonRewardView();
            break;
        case SeasonV:
            view = new SeasonView();
            break;
        case PopMenuV:
            view = new PopMenuView();
            break;
        case GuideFinishV:
            view = new GuideFinishView();
            break;
        case BlockLayoutV:
            view = new BlockLayoutView();
            break;
        case GuideFightV:
            view = new GuideFightView();
            break;
        case DiceV:
            view = new DiceView();
            break;
        case TowerV:
            view = new TowerView();
            break;
        case RoleV:
            view = new RoleView();
            break;
        case SettingV:
            view = new SettingView();
            break;
        case FinishV:
            view = new FinishView();
            break;
        case BattleLoadingV:
            view = new BattleLoadingView();
            break;
        case NetTipsV:
            view = new NetTipsView();
            break;
        case PrefabV:
            view = new PrefabView();
            break;
        case TipsV:
            view = new TipsView();
            break;
        case MailV:
            view = new MailView();
            break;
        case UserV:
            view = new UserView();
            break;
        // InformationV yields UserInformationView, a class whose name differs from the constant's.
        case InformationV:
            view = new UserInformationView();
            break;
        case RenameV:
            view = new RenameView();
            break;
        case RedesV:
            view = new RedesView();
            break;
        case LvUpV:
            view = new LvUpView();
            break;
        case LoginV:
            view = new LoginView();
            break;
        case MainV:
            view = new MainView();
            break;
        case MatchV:
            view = new MatchView();
            break;
        case RoomSettingV:
            view = new RoomSettingView();
            break;
        case FightV:
            view = new FightView();
            break;
        // GuideV's text "newplayerguide" builds NewPlayerGuideView.
        case GuideV:
            view = new NewPlayerGuideView();
            break;
        // Repeats the initial null. The result is null for names such as "system", which has
        // presenter and model cases but no view case.
        default:
            view = null;
            break;
        }
        // Any name without a case gives null, so callers need a null check before using the
        // result.
        return view;
    }


    // ========================================================================================
    // 视图对应的控制器
    public static Presenter GetPresenter(string name)
    {
        // Stays null when no case matches, as for "invite" or "chat", which are view-only names.
        Presenter presenter = null;
        switch (name)
        {
        // The P text equals the group's V text. So GetPresenter("defaultitem") and
        // GetView("defaultitem") pair DefaultItemPresent with DefaultItemView.
        case DefaultItemP:
            presenter = new DefaultItemPresent();
            break;
        case MiBaoP:
            presenter = new MiBaoPresent();
            break;
        case NiuDanP:
            presenter = new NiuDanPresent();
            break;
        case BulletinBoadrdP:
            presenter = new BulletinBoadrdPresent();
            break;
        case PracticeP:
            presenter = new PracticePresent();
            break;
        case RoomP:
            presenter = new RoomPresent();
            break;
        case SeasonShopP:
            presenter = new SeasonShopPresent();
            break;
        case SeasonIntroP:
            presenter = new SeasonIntroPresent();
            break;
        case FriendP:
            presenter = new FriendPresent();
            break;
        case PveP:
            presenter = new PvePresent();
            break;
        case ObserverFightP:
            presenter = new ObserverFightPresent();
            break;
        case NoticeP:
            presenter = new NoticePresent();
            break;
        case MissionP:
            presenter = new MissionPresent();
            break;
        case SeasonRankingP:
            presenter = new SeasonRankingPresent();
            break;
        case SeasonRewardP:
            presenter = new SeasonRewardPresent();
            break;
        case SeasonP:
            presenter = new SeasonPresent();
            break;
        case PopMenuP:
            presenter = new PopMenuPresent();
            break;
        case GuideFinishP:
            presenter = new GuideFinishPresent();
            break;
        case BlockLayoutP:
            presenter = new BlockLayoutPresent();
            break;
        case GuideFightP:
            presenter = new GuideFightPresent();
            break;
        case DiceP:
            presenter = new DicePresent();
            break;
        case TowerP:
            presenter = new TowerPresent();
            break;
        case RoleP:
            presenter = new RolePresent();
            break;
        case SettingP:
            presenter = new SettingPresent();
            break;
        case FinishP:
            presenter = new FinishPresent();
            break;
        case BattleLoadingP:
            presenter = new BattleLoadingPresent();
            break;
        case NetTipsP:
            presenter = new NetTipsPresent();
            break;
        case PrefabP:
            presenter = new PrefabPresent();
            break;
        case TipsP:
            presenter = new TipsPresent();
            break;
        case MailP:
            presenter = new MailPresent();
            break;
        case UserP:
            presenter = new UserPresent();
            break;
        case LoginP:
            presenter = new LoginPresent();
            break;
        case MainP:
            presenter = new MainPresent();
            break;
        case MatchP:
            presenter = new MatchPresent();
            break;
        // SystemP gives a presenter that GloblInit registers with no views.
        case SystemP:
            presenter = new SystemPresent();
            break;
        case FightP:
            presenter = new FightPresent();
            break;
        // NewPlayerGuidePresenter is the one class here whose name ends in Presenter rather than
        // Present.
        case GuideP:
            presenter = new NewPlayerGuidePresenter();
            break;
        // An unknown or null name leaves presenter at null.
        default:
            break;
        }
        // Each presenter name registered in GloblInit has a case above, so every registered name
        // gives a non-null presenter here.
        return presenter;
    }


    // ========================================================================================
    public static IModel GetModel(string name)
    {
        // Starts null. The return type is the IModel interface, so each class created below must
        // implement it.
        IModel model = null;
        switch (name)
        {
        // Model names reuse the same texts, e.g. GetModel("mail") returns a new MailModel,
        // matching MailPresent from GetPresenter("mail").
        case DefaultItemM:
            model = new DefaultItemModel();
            break;
        case MiBaoM:
            model = new MiBaoModel();
            break;
        case NiuDanM:
            model = new NiuDanModel();
            break;
        case BulletinBoadrdM:
            model = new BulletinBoadrdModel();
            break;
        case PracticeM:
            model = new PracticeModel();
            break;
        case RoomM:
            model = new RoomModel();
            break;
        case SeasonShopM:
            model = new SeasonShopModel();
            break;
        case SeasonIntroM:
            model = new SeasonIntroModel();
            break;
        case FriendM:
            model = new FriendModel();
            break;
        case PveM:
            model = new PveModel();
            break;
        case ObserverFightM:
            model = new ObserverFightModel();
            break;
        case NoticeM:
            model = new NoticeModel();
            break;
        case MissionM:
            model = new MissionModel();
            break;
        case SeasonRankingM:
            model = new SeasonRankingModel();
            break;
        case SeasonRewardM:
            model = new SeasonRewardModel();
            break;
        case SeasonM:
            model = new SeasonModel();
            break;
        case PopMenuM:
            model = new PopMenuModel();
            break;
        case GuideFinishM:
            model = new GuideFinishModel();
            break;
        case BlockLayoutM:
            model = new BlockLayoutModel();
            break;
        case GuideFightM:
            model = new GuideFightModel();
            break;
        case DiceM:
            model = new DiceModel();
            break;
        case TowerM:
            model = new TowerModel();
            break;
        case RoleM:
            model = new RoleModel();
            break;
        case SettingM:
            model = new SettingModel();
            break;
        case FinishM:
            model = new FinishModel();
            break;
        case BattleLoadingM:
            model = new BattleLoadingModel();
            break;
        case NetTipsM:
            model = new NetTipsModel();
            break;
        case PrefabM:
            model = new PrefabModel();
            break;
        case TipsM:
            model = new TipsModel();
            break;
        case MailM:
            model = new MailModel();
            break;
        case UserM:
            model = new UserModel();
            break;
        case LoginM:
            model = new LoginModel();
            break;
        case MainM:
            model = new MainModel();
            break;
        case MatchM:
            model = new MatchModel();
            break;
        // SystemM has a model even though the System group has no view.
        case SystemM:
            model = new SystemModel();
            break;
        case FightM:
            model = new FightModel();
            break;
        case GuideM:
            model = new NewPlayerGuideModel();
            break;
        // View-only names such as "lvup" or "roomsetting" fall through here and give null.
        default:
            break;
        }
        // A null result means the name has no model case.
        return model;
    }


    /// <summary>
    /// Registers each presenter group with PresenterMgr.Instance by name only. The objects
    /// themselves come from the three Get methods, and those have a case for each presenter name
    /// and view name passed here.
    /// </summary>
    public static void GloblInit()
    {
        //基础
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.DefaultItemP, new List<string>() { FrameworkFactory.DefaultItemV }, FrameworkFactory.DefaultItemP, FrameworkFactory.DefaultItemV, true);
        // Every call has the same shape: presenter name, list of view names, the same presenter
        // name again and true. The repeated name's text equals the group's M constant, so it has a
        // GetModel case. In every call except System's, the fourth argument is one of the view
        // names from the list.
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.MiBaoP, new List<string>() { FrameworkFactory.MiBaoV }, FrameworkFactory.MiBaoP, FrameworkFactory.MiBaoV, true);
        // NiuDan owns two views and passes NiuDanBgV, the second in its list, as the fourth
        // argument. Every other group that passes a view passes the first in its list.
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.NiuDanP, new List<string>() { FrameworkFactory.NiuDanV, FrameworkFactory.NiuDanBgV }, FrameworkFactory.NiuDanP, FrameworkFactory.NiuDanBgV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.BulletinBoadrdP, new List<string>() { FrameworkFactory.BulletinBoadrdV }, FrameworkFactory.BulletinBoadrdP, FrameworkFactory.BulletinBoadrdV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.PracticeP, new List<string>() { FrameworkFactory.PracticeV }, FrameworkFactory.PracticeP, FrameworkFactory.PracticeV, true);
        // Room owns RoomV and InviteV, so the invite view is registered under the Room presenter.
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.RoomP, new List<string>() { FrameworkFactory.RoomV, FrameworkFactory.InviteV }, FrameworkFactory.RoomP, FrameworkFactory.RoomV, true);
        // Match owns RoomSettingV alongside MatchV and passes MatchV as the fourth argument.
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.MatchP, new List<string>() { FrameworkFactory.MatchV, FrameworkFactory.RoomSettingV }, FrameworkFactory.MatchP, FrameworkFactory.MatchV, true);
        // Friend owns six views: the friend list, another user's information, search and the three
        // chat views. It passes FriendV as the fourth argument.
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.FriendP, new List<string>() { FrameworkFactory.FriendV, FrameworkFactory.OtherUserInformationV, FrameworkFactory.SearchV, FrameworkFactory.ChatV, FrameworkFactory.ChatListV, FrameworkFactory.ChatSettingV }, FrameworkFactory.FriendP, FrameworkFactory.FriendV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.SeasonShopP, new List<string>() { FrameworkFactory.SeasonShopV }, FrameworkFactory.SeasonShopP, FrameworkFactory.SeasonShopV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.SeasonIntroP, new List<string>() { FrameworkFactory.SeasonIntroV }, FrameworkFactory.SeasonIntroP, FrameworkFactory.SeasonIntroV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.PveP, new List<string>() { FrameworkFactory.PveV }, FrameworkFactory.PveP, FrameworkFactory.PveV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.ObserverFightP, new List<string>() { FrameworkFactory.ObserverFightV }, FrameworkFactory.ObserverFightP, FrameworkFactory.ObserverFightV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.NoticeP, new List<string>() { FrameworkFactory.NoticeV }, FrameworkFactory.NoticeP, FrameworkFactory.NoticeV, true);
        // Mission owns MissionUpdateV as a second view.
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.MissionP, new List<string>() { FrameworkFactory.MissionV, FrameworkFactory.MissionUpdateV }, FrameworkFactory.MissionP, FrameworkFactory.MissionV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.SeasonRankingP, new List<string>() { FrameworkFactory.SeasonRankingV }, FrameworkFactory.SeasonRankingP, FrameworkFactory.SeasonRankingV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.SeasonRewardP, new List<string>() { FrameworkFactory.SeasonRewardV }, FrameworkFactory.SeasonRewardP, FrameworkFactory.SeasonRewardV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.SeasonP, new List<string>() { FrameworkFactory.SeasonV }, FrameworkFactory.SeasonP, FrameworkFactory.SeasonV, true);
        // PopMenu owns five views: PopMenuV plus InformationV, RenameV, RedesV and LvUpV.
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.PopMenuP, new List<string>() { FrameworkFactory.PopMenuV, FrameworkFactory.InformationV, FrameworkFactory.RenameV, FrameworkFactory.RedesV, FrameworkFactory.LvUpV }, FrameworkFactory.PopMenuP, FrameworkFactory.PopMenuV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.GuideFinishP, new List<string>() { FrameworkFactory.GuideFinishV }, FrameworkFactory.GuideFinishP, FrameworkFactory.GuideFinishV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.BlockLayoutP, new List<string>() { FrameworkFactory.BlockLayoutV }, FrameworkFactory.BlockLayoutP, FrameworkFactory.BlockLayoutV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.GuideFightP, new List<string>() { FrameworkFactory.GuideFightV }, FrameworkFactory.GuideFightP, FrameworkFactory.GuideFightV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.DiceP, new List<string>() { FrameworkFactory.DiceV }, FrameworkFactory.DiceP, FrameworkFactory.DiceV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.TowerP, new List<string>() { FrameworkFactory.TowerV }, FrameworkFactory.TowerP, FrameworkFactory.TowerV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.RoleP, new List<string>() { FrameworkFactory.RoleV }, FrameworkFactory.RoleP, FrameworkFactory.RoleV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.SettingP, new List<string>() { FrameworkFactory.SettingV }, FrameworkFactory.SettingP, FrameworkFactory.SettingV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.FinishP, new List<string>() { FrameworkFactory.FinishV }, FrameworkFactory.FinishP, FrameworkFactory.FinishV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.BattleLoadingP, new List<string>() { FrameworkFactory.BattleLoadingV }, FrameworkFactory.BattleLoadingP, FrameworkFactory.BattleLoadingV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.NetTipsP, new List<string>() { FrameworkFactory.NetTipsV }, FrameworkFactory.NetTipsP, FrameworkFactory.NetTipsV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.PrefabP, new List<string>() { FrameworkFactory.PrefabV }, FrameworkFactory.PrefabP, FrameworkFactory.PrefabV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.TipsP, new List<string>() { FrameworkFactory.TipsV }, FrameworkFactory.TipsP, FrameworkFactory.TipsV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.MailP, new List<string>() { FrameworkFactory.MailV }, FrameworkFactory.MailP, FrameworkFactory.MailV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.UserP, new List<string>() { FrameworkFactory.UserV }, FrameworkFactory.UserP, FrameworkFactory.UserV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.LoginP, new List<string>() { FrameworkFactory.LoginV }, FrameworkFactory.LoginP, FrameworkFactory.LoginV, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.MainP, new List<string>() { FrameworkFactory.MainV }, FrameworkFactory.MainP, FrameworkFactory.MainV, true);
        // System has no view constant, so it passes an empty list and string.Empty where the other
        // groups pass a view name.
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.SystemP, new List<string>() { }, FrameworkFactory.SystemP, string.Empty, true);
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.FightP, new List<string>() { FrameworkFactory.FightV }, FrameworkFactory.FightP, FrameworkFactory.FightV, true);
        // GuideP, whose text is "newplayerguide", is the last group registered, with its single
        // view GuideV.
        PresenterMgr.Instance.RegistPresenter(FrameworkFactory.GuideP, new List<string>() { FrameworkFactory.GuideV }, FrameworkFactory.GuideP, FrameworkFactory.GuideV, true);
    }
}
