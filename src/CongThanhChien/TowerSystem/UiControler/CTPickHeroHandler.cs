/*
 * Keeps a bar of owned-hero icons for the CongThanhChien team in step with the hero data, and
 * marks the selected hero with one shared highlight. On enable and on every TeamDataChangedEvent,
 * Refresh grows the icon pool, rebuilds an ordered hero list, gives heroes to icons and places the
 * highlight again. Hero clicks arrive as CTEventIconHeroClicked and move the highlight.
 * AutoSetupBossTeam writes the ordered list back into the team, so Refresh must have run first.
 */
using System.Collections.Generic;
using Common.Utilities;
using Database;
using GameEvent;
using GameEvent.Events.Hero;
using Hero.Data;
using Hero.Manager;
using Hero.Models;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

namespace CongThanhChien.TowerSystem.UiControler
{
    public class CTPickHeroHandler : MonoBehaviour
    {
        [SerializeField]
        private RectTransform heroIconContainer;

        [SerializeField]
        private GameObject heroIconPrefap;

        [SerializeField]
        private RectTransform iconHightlight;

        [SerializeField]
        private UIControlder.UpdateScrollSize updateScrollSize;

        /// <summary>
        /// A pool of icons that InitIconBar grows and nothing shrinks; Refresh hides the icons it
        /// does not need.
        /// </summary>
        private List<CTHeroIcon> heroIconList;

        private HeroDatabaseManager heroDatabaseManager;

        private HeroManager heroManager;
        private EventDispatcher _eventDispatcher;

        /// <summary>
        /// Holds the MessageBroker subscription made in OnEnable. Clear in OnDisable disposes it
        /// and leaves the container usable for the next enable, so the handler never subscribes
        /// twice.
        /// </summary>
        private CompositeDisposable disposable;

        private void Awake()
        {
            heroIconList = new List<CTHeroIcon>();
            _eventDispatcher = Singleton<EventDispatcher>.Instance;
            iconHightlight.gameObject.SetActive(false);
            disposable= new CompositeDisposable();
        }

        private void OnEnable()
        {
            _eventDispatcher.AddListener<TeamDataChangedEvent>(OnTeamChange);
            MessageBroker.Default.Receive<CTEventIconHeroClicked>().Subscribe(OnHeroIconClicked).AddTo(disposable);
            // Subscriptions are made before Refresh because Refresh may publish a click event for
            // the first hero, which this handler receives to select it.
            Refresh();
        }

        private void OnHeroIconClicked(CTEventIconHeroClicked ctEventIconHeroClicked)
        {
            SelectHero(ctEventIconHeroClicked.heroId);
        }

        private void OnDisable()
        {
            disposable.Clear();
            if (_eventDispatcher != null)
            {
                _eventDispatcher.RemoveListener<TeamDataChangedEvent>(OnTeamChange);
            }
        }

        private void OnTeamChange(TeamDataChangedEvent @event)
        {
            Refresh();
        }

        /// <summary>
        /// Refresh replaces HeroId.None with the first hero of the ordered list.
        /// </summary>
        private HeroId currentHeroSelected;

        private List<BaseHero> listHero;
        /// <summary>
        /// Stores the id even when no icon holds that hero, and the highlight then stays where it
        /// was. On a match, the highlight is moved under the icon's mark, and its position and
        /// scale are reset so it sits at the mark's origin at normal size.
        /// </summary>
        private void SelectHero(HeroId id)
        {
            currentHeroSelected = id;
            for (int i = 0; i < heroIconList.Count; i++)
            {
                if (heroIconList[i].heroId == id)
                {
                    iconHightlight.gameObject.SetActive(true);
                    iconHightlight.SetParent(heroIconList[i].heroSelectedMark);
                    iconHightlight.anchoredPosition3D = Vector3.zero;
                    iconHightlight.localScale = Vector3.one;
                    break;
                }
            }
        }

        private CTManager ctManager;

        private void Refresh()
        {
            if (heroDatabaseManager == null)
            {
                heroDatabaseManager = Singleton<DatabaseManager>.Instance.HeroDatabaseManager;
            }

            if (heroManager == null)
            {
                heroManager = Singleton<HeroManager>.Instance;
            }

            if (ctManager == null)
            {
                ctManager = Singleton<CTManager>.Instance;
            }

            // Icons are created before the list is built, one for each hero counted by
            // GetAllHerOwn(false).
            InitIconBar();

            var bossTeam = heroDatabaseManager.GetTeam(TeamId.CongThanhChien);
            {
                SortHeroList(out listHero);
            }

            // Runs only while nothing is chosen. The first ordered hero is picked and its click is
            // published, and OnHeroIconClicked receives it because OnEnable subscribed before
            // calling Refresh.
            if (currentHeroSelected == HeroId.None)
            {
                currentHeroSelected = listHero[0].HeroId;
                MessageBroker.Default.Publish(new CTEventIconHeroClicked(currentHeroSelected));
            }

            var lengthList = heroIconList.Count;
            var lengtHeroList = listHero.Count;
            for (int i = 0; i < heroIconList.Count; i++)
            {
                // Heroes with no plays left sit at the end of the ordered list, so their icons are
                // hidden, and so are icons past the list. An icon past the list keeps the hero it
                // was last given.
                heroIconList[i].SetActive(i < lengtHeroList && ctManager.IsHeroPlayCountVail(listHero[i].HeroId) );

                if (i < lengtHeroList)
                {
                    heroIconList[i].heroId = listHero[i].HeroId;
                    heroIconList[i].Refresh();
                }
            }
            // Placed once the icons hold their heroes, so it follows the selected hero to its icon.
            SelectHero(currentHeroSelected);
            updateScrollSize.UpdateHorizontalLayout();
        }

        /// <summary>
        /// Orders owned heroes in three groups. First come heroes with plays left who are on the
        /// team, in team order. Next come the other heroes with plays left, in BaseHero's own sort
        /// order. Last come heroes with no plays left. Example: team [B, None, A], playable sorted
        /// [A, B, C] and unplayable [D] give [B, A, C, D].
        /// </summary>
        private void SortHeroList(out List<BaseHero> listSorted)
        {
            List<HeroId>
                bossTeam= heroDatabaseManager.GetTeam(TeamId.CongThanhChien);
            List<BaseHero>
               heroListAllowOnCT= heroDatabaseManager.GetAllHerOwn().FindAll(hero => ctManager.IsHeroPlayCountVail(hero.HeroId));
           var heroNotAllownOnCT= heroDatabaseManager.GetAllHerOwn().FindAll(hero => !ctManager.IsHeroPlayCountVail(hero.HeroId));

           heroListAllowOnCT.Sort();
           var newHeroList = new List<BaseHero>();
           foreach (var heroId in  bossTeam)
           {
               var index=heroListAllowOnCT.FindIndex(hero => hero.HeroId == heroId);

               if (index >= 0)
               {
                   newHeroList.Add(heroListAllowOnCT[index]);
                   // Removing the match keeps the hero from appearing twice once the team heroes
                   // are put in front.
                   heroListAllowOnCT.RemoveAt(index);
               }
           }

           heroListAllowOnCT.InsertRange(0,newHeroList);
           heroListAllowOnCT.AddRange(heroNotAllownOnCT);
           
           listSorted = heroListAllowOnCT;
        }

        private void InitIconBar()
        {
            int lengthIconList = heroIconList.Count;
            var heroAmout = heroDatabaseManager.GetAllHerOwn(false).Count;
            // The pool only grows. With 5 icons and 7 heroes, TrashMan.AddMissingItemToList fills
            // the gap from the prefab and the new icons are appended. With more icons than heroes,
            // nothing changes.
            if (lengthIconList < heroAmout)
            {
                List<CTHeroIcon> listAdd;
                TrashMan.AddMissingItemToList(lengthIconList, heroAmout, heroIconPrefap, heroIconContainer,
                    out listAdd, Vector3.one);
                heroIconList.AddRange(listAdd);
            }
        }

        /// <summary>
        /// Fills the team slots in order from the sorted list's heroes with plays left and sets
        /// leftover slots to None.
        /// Relies on Refresh having set listHero; the team keeps its own length.
        /// </summary>
        public void AutoSetupBossTeam()
        {
            var listHero = this.listHero;
            var lengthListHero = listHero.Count;
            var team = heroDatabaseManager.GetTeam(TeamId.CongThanhChien);

            // Example: a team of 3 slots and an ordered list [B, A, D], where D has no plays left,
            // gives [B, A, None]. A list shorter than the team also leaves None in the remaining
            // slots.
            for (int i = 0; i < team.Count; i++)
            {
                if (i < lengthListHero && ctManager.IsHeroPlayCountVail(listHero[i].HeroId))
                {
                    team[i] = listHero[i].HeroId;
                }
                else
                {
                    team[i] = HeroId.None;
                }
            }
            heroDatabaseManager.SetTeam(team,TeamId.CongThanhChien);
        }
       
    }
}
