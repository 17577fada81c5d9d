using System;
using System.Linq;
using drataVio;
using Newtonsoft.Json.Linq;
using prefabs;
using scene;
using scene.ui;
using UnityEngine;

namespace Host
{
    // What the Unity editor saved: the boot scene the player starts with, and the "Game" scene that
    // SceneController loads. Objects are built as the editor saved them (SceneData); this class adds what the
    // scenes hold beyond that: the page arrays, the views, the objects saved inactive and the cross-links.
    public static class Scenes
    {
        private static readonly Type[] OncePerScene =
        {
            typeof(GameController), typeof(drataVio.town.TownController), typeof(drataVio.map.MapController),
            typeof(battle.BattleController), typeof(SpecialEventsController), typeof(IntroController),
            typeof(drataVio.tutorial.QuestTutorialController), typeof(prefabs.info.InfoOverlay),
            typeof(prefabs.ui.overlay.animated.AnimatedOverlayController), typeof(UiController),
            typeof(HeadUpDisplayController), typeof(OverlayController), typeof(ContentController), typeof(Window),
            typeof(Fullscreen), typeof(ResourceHolder), typeof(scene.audio.SoundController), typeof(ScreenBlocker),
            typeof(TransferWaresAni), typeof(battle.InstantRecruit), typeof(Dialog), typeof(FeedbackController),
        };

        public static void BuildBoot()
        {
            SceneData.RegisterScene("Game", BuildGame);
            SceneData.Batch(() =>
            {
                SceneData.Share(OncePerScene);
                var app = SceneData.Build<App>();
                app.baseCamera.tag = "MainCamera";
                app.dialog.bgAnimator = FadeClips(app.dialog, app.dialog.bgAnimator, "DialogFadeOut");
                Inactive(app.dialog, app.updateWarning, app.userBlocked, app.lowMemoryWarning.transform,
                    app.sceneController.loadingScreen);
                var status = SceneData.Build<NetworkStatus>();
                Inactive(status.slowConnection.transform, status.noConnection.transform);
                SceneData.Build<Logging>();
            });
        }

        private static void BuildGame()
        {
            var game = SceneData.Build<GameController>(active: false);
            Sprites(MapSprites(SceneData.Build<ResourceHolder>(active: false))).gameObject.SetActive(true);
            Sounds(SceneData.Build<scene.audio.SoundController>());
            var ui = SceneData.Build<UiController>();
            var fullscreen = SceneData.Build<Fullscreen>();
            fullscreen.pages = Prefabs<FullscreenWindow>();
            VolumeSettings(fullscreen.pages.OfType<prefabs.settings.SettingsPageController>().First());
            GroupPages(fullscreen);
            BattleReportsPages(fullscreen.pages.OfType<prefabs.battleReports.BattleReportsPageController>().First());
            // the report's intro overlays, saved hidden (the battle views' are in BattleParts); its animator on its own
            // object, whose default state's clip ends in the report's OnReportAnimationEnd
            var report = fullscreen.pages.OfType<BattleReport>().First();
            Inactive(report.introMask.transform, report.introBox.transform);
            UnityEngine.Object.DestroyImmediate(report.ani.gameObject);
            report.ani = report.gameObject.AddComponent<Animator>();
            report.ani.runtimeAnimatorController.defaultState = "BattleResult";
            report.ani.runtimeAnimatorController.animationClips = new[] { new AnimationClip { name = "BattleResult", length = 1f,
                events = new[] { new AnimationEvent { functionName = "OnReportAnimationEnd", time = 1f } } } };
            FadeClips(fullscreen.pages.OfType<Shop>().First(), null, "ShopFadeIn");
            ShopPages(fullscreen.pages.OfType<Shop>().First());
            NewsEntries(fullscreen.pages.OfType<NewsPageController>().First());
            // the HUD's offer button (PaymentOfferToggler), its countdown on the button
            var offer = SceneData.Build<PaymentOfferToggler>(ui._headUpDisplay.main.topRight.transform, "offer");
            offer.offerCountdown.transform.SetParent(offer.offerButton.transform, false);
            ui._overlay.build.animator = FadeClips(ui._overlay.build, ui._overlay.build.animator, "BuildFadeIn", "BuildFadeOut");
            Inactive(ui._overlay.build, game.animatedOverlay);   // overlays saved hidden, shown by SetActive(true)
            var window = ui._content.window;
            window.pages = Prefabs<Page>();
            var registration = window.pages.OfType<prefabs.group.GroupWarRegistrationPage>().First();   // its text in a box of its own
            var regText = (Component)typeof(prefabs.group.GroupWarRegistrationPage).GetField("regText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(registration);
            regText.transform.SetParent(SceneData.BuildPrefabObject("registration").transform, false);
            regText.transform.parent.SetParent(registration.transform, false);
            UnitImages(window.pages);
            OutpostsPage(fullscreen.pages.OfType<OutpostsPageController>().First());
            ChallengePage(fullscreen.pages.OfType<Challenge>().First());
            window.pages.OfType<BattleBoosterPage>().First().slider.maxValue = 100;
            // the opponent pages are saved inactive: the window fills them before they wake up
            Inactive(window.pages.OfType<PvPDetailsPage>().First(), window.pages.OfType<RevengeDetailsPage>().First());
            BattleGuideDemo(fullscreen.pages.OfType<prefabs.battleGuide.BattleGuide>().First());
            UnitSelectors(window.pages.OfType<BattleStartUnitPage>().First(), "trooper", "engineer", "support", "assault", "recon", "specops");
            UnitSelectors(window.pages.OfType<BattleDefenseUnitPage>().First(), "trooper2", "gunner", "support2", "assault2", "sniper", "response");
            foreach (var page in fullscreen.pages.Concat<Component>(window.pages))
                foreach (var s in page.GetComponentsInChildren<InfiniteScroller>(true)) Scroller(s, page);
            foreach (var row in fullscreen.pages.SelectMany(p => p.GetComponentsInChildren<prefabs.group.GroupWarListEntry>(true)))
                row.result.gameObject.AddComponent<UnityEngine.UI.Image>();   // the war result's coloured button
            foreach (var page in fullscreen.pages.Concat<Component>(window.pages)) PageLinks(page);
            foreach (var page in fullscreen.pages.Concat<Component>(window.pages))
            {
                foreach (var input in page.GetComponentsInChildren<UnityEngine.UI.InputField>(true))
                    input.gameObject.AddComponent<UnityEngine.UI.Image>();   // an input field's background
                foreach (var matrix in page.GetComponentsInChildren<DamageMatrix>(true)) DamageIcons(matrix);
            }
            window.pages.OfType<GroupWarSectorDetailsPage>().First().startBattle.gameObject.AddComponent<CanvasGroup>();
            var terms = fullscreen.pages.OfType<NameOrLogin>().First().acceptTerms;   // the terms dialog, saved hidden
            terms.AddComponent<AcceptTermsDialog>();
            terms.SetActive(false);
            // the units left on each side, one per unit type
            report.myRemainingUnits = Parts<RemainingUnit>(report.transform, "myUnit", 6);
            report.opponentRemainingUnits = Parts<RemainingUnit>(report.transform, "opponentUnit", 6);
            Rankings(fullscreen.pages.OfType<prefabs.rankings.RankingPageController>().First());
            LogoButtons(fullscreen.pages.Concat<Component>(window.pages).Append(ui).ToArray());
            fullscreen.pages.OfType<prefabs.profile.MedalsPageController>().First().medalPrefab.gameObject.AddComponent<CanvasGroup>();
            fullscreen.pages.OfType<prefabs.messaging.ThreadViewPage>().First().postPrefab.gameObject.AddComponent<UnityEngine.UI.Image>();
            MessageForm(fullscreen.pages.OfType<prefabs.messaging.ThreadListPage>().First());
            var bikeBuilder = fullscreen.pages.OfType<prefabs.profile.BikeBuilderPageController>().First();
            BikeParts(bikeBuilder.previewImage);
            bikeBuilder.itemBox.categoryContainerPrefab.gameObject.SetActive(false);
            ui._headUpDisplay.exitTown.SetActive(false);
            SceneData.Build<TownOwner>(ui._headUpDisplay.exitTown.transform, "townOwner");
            var chat = fullscreen.pages.OfType<prefabs.chat.ChatPageController>().First();
            chat.navigation.navItems = new[] { chat.langChat, chat.groupChat, chat.globalChat };
            var ticker = game.GetComponentInChildren<prefabs.info.InfoOverlayChatDisplay>(true);
            ticker.messages = Enumerable.Range(0, 3).Select(i => SceneData.Build<prefabs.info.InfoOverlayChatMessage>(ticker.transform, "message" + i)).ToArray();
            var town = game.town;
            var battles = game.battle;
            UnityEngine.Object.DestroyImmediate(battles.townBattle.gameObject);
            UnityEngine.Object.DestroyImmediate(battles.halloweenBattle.gameObject);
            UnityEngine.Object.DestroyImmediate(battles.xmasBattle.gameObject);
            UnityEngine.Object.DestroyImmediate(battles.easterBattle.gameObject);
            battles.townBattle = town.battleController;
            battles.halloweenBattle = town.halloweenBattleController;
            battles.xmasBattle = town.xmasBattleController;
            battles.easterBattle = town.easterBattleController;
            var views = new System.Collections.Generic.List<AView> { town, game.map };
            var unitTypes = new[] { "trooper", "engineer", "support", "assault", "recon", "specops" };
            var unitPrefabs = unitTypes.Select(UnitPrefab).ToArray();
            var unitNpcPrefabs = unitTypes.Select(UnitPrefab).ToArray();
            foreach (var b in game.GetComponentsInChildren<battle.ABattleController>(true))
            {
                if (b is battle.GenericBattleController)
                    views.Add(b.view = SceneData.Build<drataVio.town.GenericTownController>(b.transform, "view", active: false));
                else
                    b.view = town;
                Inactive(b.GetComponentsInChildren<battle.start.BattleStartController>(true));
                foreach (var start in b.GetComponentsInChildren<battle.start.BattleStartController>(true))
                    start.closeButton.onClick.AddListener(game.OnLastViewInstantClick);
                Inactive(b.GetComponentsInChildren<battle.play.BattlePlayController>(true));
                Inactive(b.GetComponentsInChildren<battle.defense.BattleDefenseController>(true));
                BattleParts(b, unitPrefabs, unitNpcPrefabs);
            }
            // the town defense's boosters are on the HUD's defense panel (saved inactive, as the HUD's other battle
            // panels), shown before the defense view wakes up
            ui._headUpDisplay.battleStart.SetActive(false);
            ui._headUpDisplay.battlePlay.SetActive(false);
            ui._headUpDisplay.battleDefence.SetActive(false);
            town.battleController.battleDefense.booster.transform.SetParent(ui._headUpDisplay.battleDefence.transform, false);
            game.views = views.ToArray();
            Inactive(ui._headUpDisplay.main.gwCountdown, ui._headUpDisplay.main.gwStandings);   // shown by the HUD's parts
            foreach (var view in views)
            {
                var camera = view.GetCamera();
                camera.camera.tag = "MainCamera";
                camera.camera.gameObject.AddComponent<DeathOverlay>();
                camera.camera.gameObject.AddComponent<CameraShaker>();
                Inactive(camera.screenFader);
            }
            MapObjects(game.map);
            SpecialEvents(game.specialEvents);
            TownObjects(town, ui._headUpDisplay);
            BuildPages(ui._overlay.build);
            SceneData.Build<TransferWaresAni>(ui.transform).gameObject.AddComponent<CanvasGroup>();
            var recruit = window.pages.OfType<RecruitUnitsPage>().First();
            recruit.tag = "barracks";
            foreach (var unit in new[] { "trooper", "engineer", "support", "assault", "recon", "specops" })
                SceneData.Build<UnityEngine.UI.Image>(recruit.unitContainer, unit);
            SceneData.Build<battle.InstantRecruit>(game.transform, "instantRecruit");   // a HUD button woken with the game (it reads the units)
            var upgrade = window.pages.OfType<BuildingUpgradePage>().First();
            upgrade.adsFreeCompleteButton.transform.SetParent(upgrade.adsContainer.transform, false);
            upgrade.adsFreeCompleteText.transform.SetParent(upgrade.adsFreeCompleteButton.transform, false);
            var ware = window.pages.OfType<VisitDecorationPage>().First().warePrefab;
            ware.btnBuy.transform.SetParent(ware.buyWareContainer.transform, false);
            ware.countdownText.transform.SetParent(ware.countdownContainer.transform, false);
        }

        // a list as the editor saved it: a ScrollRect on the scroller, whose content holds one row of the list's entry
        // type (links to the page filled in), the rows' item arrays filled
        private static void Scroller(InfiniteScroller scroller, Component page)
        {
            var rect = scroller.gameObject.AddComponent<UnityEngine.UI.ScrollRect>();
            SceneData.Fill(rect);
            var entryBase = scroller.GetType().BaseType.GetNestedType("Entry").MakeGenericType(scroller.GetType().BaseType.GetGenericArguments());
            var type = entryBase.Assembly.GetTypes().First(t => !t.IsAbstract && entryBase.IsAssignableFrom(t));
            var row = SceneData.BuildPrefabObject(type.Name);
            row.transform.SetParent(rect.content, false);
            var entry = row.AddComponent(type);
            foreach (var f in type.GetFields().Where(f => f.FieldType == page.GetType())) f.SetValue(entry, page);
            SceneData.Fill(entry);
            if (entry is FriendlistRowEntity friends)
                friends.friendlistItems = Enumerable.Range(0, 5).Select(i => SceneData.Build<FriendlistItem>(row.transform, "item" + i)).ToArray();
        }

        // the parts of a page point back at it where they have a field for it (e.g. a page controller or parent)
        private static void PageLinks(Component page)
        {
            foreach (var part in page.GetComponentsInChildren<MonoBehaviour>(true))
                foreach (var f in part.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
                    if (part != page && f.FieldType == page.GetType() && (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        && f.GetValue(part) as UnityEngine.Object == null)
                        f.SetValue(part, page);
        }

        // the rankings page: its leaderboard page, one tab per ranking (battle, challenge, town,
        // group, hof, groupHof), the top 3 of the preview and the entries' reward sprites (top 1, 2, 3, rest)
        private static void Rankings(prefabs.rankings.RankingPageController page)
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            var go = SceneData.BuildPrefabObject("ranking");
            go.transform.SetParent(page.transform, false);
            var ranking = go.AddComponent<prefabs.rankings.RankingPage>();
            ranking.parent = page;
            typeof(prefabs.rankings.RankingPageController).GetField("ranking", flags).SetValue(page, ranking);
            page.nav.navItems = new[] { "battle", "challenge", "town", "group", "hof", "groupHof" }.Select(type =>
            {
                var item = SceneData.Build<NavItem>(page.nav.transform, type);
                item.payload.AddComponent<prefabs.rankings.RankingNavItem>().rankingString = type;
                return item;
            }).ToArray();
            page.preview.previewProfiles = Enumerable.Range(1, 3)
                .Select(i => SceneData.Build<prefabs.rankings.RankingPreviewProfile>(page.preview.previewProfilesContainer.transform, "top" + i)).ToArray();
            page.GetComponentInChildren<prefabs.rankings.RankingEntry>(true).rewardSprites =
                Enumerable.Range(1, 4).Select(i => new Sprite { name = "reward" + i }).ToArray();
        }

        // the bike preview's parts lie side by side, each with a 2D collider a tap hits
        private static void BikeParts(prefabs.profile.BikePreviewController bike)
        {
            var parts = new[] { bike.frame, bike.fork, bike.wheels, bike.fender, bike.seat, bike.tank, bike.bar, bike.lamp, bike.exhaust, bike.decalFrame, bike.decalTank };
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i].rectTransform.anchoredPosition = new Vector2(50 * i, 0);
                parts[i].gameObject.AddComponent<Collider2D>();
            }
        }

        // the inbox holds the form for a new message, linked back to it
        private static void MessageForm(prefabs.messaging.ThreadListPage page)
        {
            var go = SceneData.BuildPrefabObject("messageForm");
            go.transform.SetParent(page.transform, false);
            var form = go.AddComponent<prefabs.messaging.MessageForm>();
            form.threadList = page;
            SceneData.Fill(form);
        }

        // a logo's button is on the logo itself (Logo shows only its image child)
        private static void LogoButtons(params Component[] roots)
        {
            foreach (var logo in roots.SelectMany(r => r.GetComponentsInChildren<Logo>(true)))
            {
                UnityEngine.Object.DestroyImmediate(logo.button.gameObject);
                logo.button = logo.gameObject.AddComponent<UnityEngine.UI.Button>();
            }
        }

        // one prefab of each page class, saved inactive: Window and Fullscreen hand a page its data (init) before
        // they activate it, so OnEnable sees the data
        private static T[] Prefabs<T>() where T : Component => typeof(T).Assembly.GetTypes()
            .Where(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract)
            .Select(t => (T)SceneData.BuildPrefab(t)).Select(p => { p.gameObject.SetActive(false); return p; }).ToArray();

        // the animator on the component's own object (in place of the child made for the field), whose fade clips
        // call MaybeHide at their end, as the scenes' clips do
        private static Animator FadeClips(Component owner, Animator child, params string[] states)
        {
            if (child != null) UnityEngine.Object.DestroyImmediate(child.gameObject);
            var animator = owner.gameObject.AddComponent<Animator>();
            animator.runtimeAnimatorController.animationClips = states.Select(s => new AnimationClip
                { name = s, length = 0.25f, events = new[] { new AnimationEvent { functionName = "MaybeHide", time = 0.25f } } }).ToArray();
            return animator;
        }

        // the shop's tabs and pages (saved inactive), a tab and its page carrying the same tag
        private static void ShopPages(Shop shop)
        {
            var pages = new[] { (typeof(ShopPageCoins), "coins"), (typeof(ShopPagePremiumItems), "items"),
                (typeof(ShopPageDurationItems), "durationItems"), (typeof(ShopPageSkins), "skins"), (typeof(ShopPageInventory), "inventory") };
            shop.pages = pages.Select(p => ShopPart(shop, SceneData.BuildPrefab(p.Item1, p.Item2), p.Item2, false).gameObject).ToArray();
            shop.tabs = pages.Select(p => ShopPart(shop, SceneData.BuildPrefab<UnityEngine.UI.Button>(p.Item2 + "Tab"), p.Item2, true)).ToArray();
            shop.detailView.button.image = shop.detailView.button.gameObject.AddComponent<UnityEngine.UI.Image>();
            var premium = shop.pages[1].GetComponent<ShopPagePremiumItems>().itemPrefab;
            premium.price.transform.SetParent(premium.priceContainer.transform, false);
        }

        // the news page's "wanted" players
        private static void NewsEntries(NewsPageController news)
        {
            news.hofEntries = Enumerable.Range(0, 3).Select(i =>
            {
                var entry = SceneData.BuildPrefab<NewsHofEntry>("hofEntry" + i);
                entry.transform.SetParent(news.transform, false);
                return entry;
            }).ToArray();
        }

        private static T ShopPart<T>(Shop shop, T part, string name, bool active) where T : Component
        {
            part.transform.SetParent(shop.transform, false);
            part.tag = "shop_" + name;
            part.gameObject.SetActive(active);
            return part;
        }

        // the group hub's tabs, each with its page (saved inactive in the hub) that points back at the hub; the edit
        // page's inline inputs are its form's inputs; the member page's rank toggles (boss, vice, member)
        private static void GroupPages(Fullscreen fullscreen)
        {
            var hub = fullscreen.pages.OfType<prefabs.group.GroupPageController>().First();
            var tabs = new[] { (hub.myGroupButton, typeof(prefabs.group.MyGroupPage)), (hub.groupWarsButton, typeof(prefabs.group.GroupWarsPage)),
                (hub.editButton, typeof(prefabs.group.GroupEditPage)), (hub.searchButton, typeof(prefabs.group.GroupSearchPage)),
                (hub.createButton, typeof(prefabs.group.GroupCreatePage)) };
            foreach (var (tab, type) in tabs)
            {
                UnityEngine.Object.DestroyImmediate(tab.payload);
                var page = SceneData.BuildPrefab(type);
                tab.payload = page.gameObject;
                page.transform.SetParent(hub.transform, false);
                page.gameObject.SetActive(false);
                if (type.GetField("parent") is System.Reflection.FieldInfo parent)
                {
                    UnityEngine.Object.DestroyImmediate(((Component)parent.GetValue(page)).gameObject);
                    parent.SetValue(page, hub);
                }
            }
            hub.navigation.navItems = tabs.Select(t => t.Item1).ToArray();
            var member = fullscreen.pages.OfType<prefabs.group.GroupMemberPageController>().First();
            member.memberBadge.colors = Enumerable.Repeat(Color.white, 8).ToArray();   // the 8 group colours
            member.rankToggles = Enumerable.Range(1, 3).Select(rank => SceneData.BuildPrefab<prefabs.group.RankToggle>("rank" + rank)).ToArray();
            foreach (var toggle in member.rankToggles)
            {
                toggle.transform.SetParent(member.transform, false);
                toggle.rank = int.Parse(toggle.name.Substring(4));
            }
            var edit = hub.editButton.GetPayloadAs<prefabs.group.GroupEditPage>();
            foreach (var (input, own) in new[] { ("nameInput", "nameInputField"), ("tagInput", "tagInputField"), ("profileTextInput", "profileInputField") })
            {
                var field = typeof(prefabs.group.GroupEditForm).GetField(input);
                UnityEngine.Object.DestroyImmediate(((Component)field.GetValue(edit.editForm)).gameObject);
                field.SetValue(edit.editForm, typeof(prefabs.group.GroupEditPage)
                    .GetField(own, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(edit));
            }
        }

        // the outposts page's navigation (an item per ware and the reports, tagged so), its transport and sell
        // sections inside transportAndSell, the sell section's ware images (named after the wares) and the image of
        // the transport's button
        private static void OutpostsPage(OutpostsPageController page)
        {
            page.navigation.navItems = new[] { "arms", "car", "cig", "tech", "reports" }.Select(tag =>
            {
                var item = SceneData.BuildPrefab<NavItem>(tag);
                item.transform.SetParent(page.navigation.transform, false);
                item.tag = tag;
                return item;
            }).ToArray();
            page.transport.transform.SetParent(page.transportAndSell.transform, false);
            page.sell.transform.SetParent(page.transportAndSell.transform, false);
            page.sell.resources = drataVio.models.types.WareTypes.ILLEGAL.Select(ware => new Sprite { name = ware }).ToArray();
            page.transport.button.image = page.transport.button.gameObject.AddComponent<UnityEngine.UI.Image>();
        }

        // the challenge page's rows (the top three, five around the player), its units, one per defense unit type, and
        // its level slider, whose changes call OnSliderChanged
        private static void ChallengePage(Challenge page)
        {
            var call = page.levelSlider.gameObject.AddComponent<SliderCall>();
            call.target = page;
            call.method = nameof(Challenge.OnSliderChanged);
            page.rankingTopThree = Parts<RankingChallengeEntry>(page.rankingContainer.transform, "top", 3);
            page.rankingMyRange = Parts<RankingChallengeEntry>(page.rankingContainer.transform, "myRange", 5);
            page.units = Parts<ChallengeUnit>(page.transform, "unit", 6);
        }

        private static T[] Parts<T>(Transform parent, string name, int count) where T : Component =>
            Enumerable.Range(0, count).Select(i =>
            {
                var part = SceneData.BuildPrefab<T>(name + i);
                part.transform.SetParent(parent, false);
                return part;
            }).ToArray();

        // the pages' unit images, one per defense unit type
        private static void UnitImages(Page[] pages)
        {
            string[] types = { "trooper2", "gunner", "support2", "assault2", "sniper", "response" };
            foreach (var page in pages)
            {
                var field = page.GetType().GetField("unitImages");
                if (field == null) continue;
                field.SetValue(page, types.Select(type =>
                {
                    var image = SceneData.BuildPrefab<UnitImage>(type);
                    image.type = type;
                    image.transform.SetParent(page.transform, false);
                    return image;
                }).ToArray());
            }
        }

        // the map's sprites in the resource holder: the region states (by name) and the region images (0-29)
        private static ResourceHolder MapSprites(ResourceHolder holder)
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            typeof(ResourceHolder).GetField("mapStates", flags).SetValue(holder,
                new[] { "active", "money", "arms", "car", "cig", "tech" }.Select(name => new Sprite { name = name }).ToArray());
            typeof(ResourceHolder).GetField("mapImages", flags).SetValue(holder,
                Enumerable.Range(0, 30).Select(i => new Sprite { name = i.ToString() }).ToArray());
            return holder;
        }

        // a blank sprite in the resource holder for each key the game looks up: the con's buildings (also as the
        // resources their effects show, with the wares and coins), units, items, skins, decorations and their wares, avatar
        // items (also as backgrounds and frames), achievements (and the profile's default ones) and quest icons; ranks
        // 1..n, challenge ranks by tens, the rank positions 0..3, the reward classes Reward.GetSprite leaves to
        // questRewards, the group logos' parts and patches (one per group colour of the town), the member states and the
        // payment products' icons
        private static ResourceHolder Sprites(ResourceHolder holder)
        {
            const System.Reflection.BindingFlags own = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            const System.Reflection.BindingFlags statics = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic;
            var con = Model("con");
            string[] Keys(string section) => ((JObject)con[section]).Properties().Select(p => p.Name).ToArray();
            string[] Range(int from, int count) => Enumerable.Range(from, count).Select(i => i.ToString()).ToArray();
            var buildings = Keys("buildings");
            var units = Keys("units");
            var avatars = Keys("avatarItems");
            var logos = ((System.Collections.IDictionary)typeof(drataVio.town.TownController).GetField("groupColors", statics).GetValue(null)).Keys.Cast<int>().Select(i => i.ToString()).ToArray();
            var sprites = new (string field, string[] keys)[]
            {
                ("achievements", Keys("achievements").Concat(((int[])typeof(prefabs.profile.ProfileAchievementInfo).GetField("_defaultAcv", statics).GetValue(null)).Select(i => i.ToString())).ToArray()),
                ("quests", con["quests"].Children<JProperty>().Select(q => (string)q.Value["iconID"]).ToArray()),
                ("questRewards", new[] { "constructionTime", "avatarItemChoice", "bikeItemChoice", "units", "exp", "elite" }),
                ("ranks", Range(1, con["ranks"].Count())),
                ("challengeRanks", Enumerable.Range(0, con["challengeRanks"].Count() + 1).Select(r => (r - r % 10).ToString()).Distinct().ToArray()),
                ("resources", buildings.Concat(drataVio.models.types.WareTypes.ALL).Append("coin").Distinct().ToArray()),
                ("productions", drataVio.models.types.WareTypes.ALL),
                ("buildings", buildings), ("buildingIcons", buildings),
                ("units", units), ("unitIcons", units), ("unitIconsGreen", units), ("unitIconsRed", units),
                ("paymentBgCoins", Model("payment")["products"].Select(p => (string)p["iconID"]).ToArray()),
                ("boosterIcons", Keys("boosterItems")), ("premiumIcons", Keys("premiumItems")), ("durationIcons", Keys("durationItems")),
                ("logoGroupBackground", logos), ("logoGroupMiddle", logos), ("logoGroupForeground", logos), ("logoGroupColor", logos),
                ("skinImages", Keys("skinItems")), ("skinIcons", Keys("skinItems")),
                ("groupMemberStatus", new[] { "online", "offline", "applicant" }),
                ("bikeItems", Keys("bikeItems")), ("bikeIcons", Keys("bikeItems")),
                ("decorationImages", Keys("townDecorations")), ("decorationIcons", Keys("townDecorations")),
                ("decorationWareImages", con["townDecorations"].Children<JProperty>().SelectMany(d => ((JObject)d.Value["wares"]).Properties().Select(w => w.Name)).Distinct().ToArray()),
                ("positionIcons", Range(0, 4)),
                ("avatarBg", avatars), ("avatarFrame", avatars), ("avatarItems", avatars), ("avatarIcons", avatars),
            };
            foreach (var (field, keys) in sprites)
                typeof(ResourceHolder).GetField(field, own).SetValue(holder, keys.Select(key => new Sprite { name = key }).ToArray());
            foreach (var patch in new[] { "patchBackground", "patchMiddle", "patchForeground" })
                typeof(ResourceHolder).GetField(patch, own).SetValue(holder, logos.Select(key => new Texture2D { name = key }).ToArray());
            return holder;
        }

        // a model of the game server's data (data/<name>.json in its stand-in), which the scenes' art was made for
        private static JObject Model(string name)
        {
            using (var reader = new System.IO.StreamReader(typeof(Scenes).Assembly.GetManifestResourceStream(name + ".json")))
                return JObject.Parse(reader.ReadToEnd());
        }

        // the seasonal objects in town a tap hits, tagged as TownController.ProcessTouch reads them: each event's own
        // object (for its rewards) and its boss
        private static void SpecialEvents(SpecialEventsController events)
        {
            events.xmas.tag = "xmasEvent";
            events.xmas.frosty.tag = "xmasBoss";
            events.easter.tag = "easterEvent";
            events.easter.bunny.tag = "easterBoss";
            events.halloween.tag = "halloweenEvent";
            events.halloween.scarecrow.tag = "halloweenBoss";
        }

        // the map's regions 1-29 (outposts at the data's outpost IDs), each with its sectors (saved inactive), the
        // event regions, the transport icons (named after wares) and paths (named after outposts), tagged as
        // MapController.ProcessTouch reads them
        private static void MapObjects(drataVio.map.MapController map)
        {
            map.camera.camera.tag = "MainCamera";
            int[] outposts = { 5, 10, 15, 20 };
            map.regions = Enumerable.Range(1, 29).Select(id =>
            {
                var type = outposts.Contains(id) ? typeof(drataVio.map.OutpostRegionController) : typeof(drataVio.map.RegionController);
                var region = (drataVio.map.RegionController)SceneData.Build(type, map.transform, "region" + id);
                region.regionID = id;
                region.region.tag = "region";
                region.sectors = Enumerable.Range(0, 10).Select(i => SceneData.Build<drataVio.map.Sector>(region.transform, "sector" + i, false)).ToArray();
                foreach (var sector in region.sectors) sector.tag = "sector";
                return region;
            }).ToArray();
            map.happeningRegion.region.tag = "happeningRegion";
            map.groupHappeningRegion.region.tag = "groupHappeningRegion";
            map.groupWarRegion.region.tag = "groupWarRegion";
            map.groupWarRegion.sectors = Enumerable.Range(0, 10).Select(i => SceneData.Build<drataVio.map.Sector>(map.groupWarRegion.transform, "sector" + i, false)).ToArray();
            foreach (var sector in map.groupWarRegion.sectors) sector.tag = "groupWarSector";
            map.challengeRegion.region.tag = "challengeRegion";
            map.challengeRegion.regionID = 30;
            map.transportIcons = drataVio.models.types.WareTypes.ILLEGAL.Select(ware => SceneData.Build<drataVio.map.TransportIcon>(map.transform, ware, false)).ToArray();
            foreach (var icon in map.transportIcons)
            {
                icon.type = icon.name;
                icon.tag = "transportIcon";
            }
            map.transportPaths = outposts.Select(id => SceneData.Build<vTween>(map.transform, id.ToString())).ToArray();
            map.transportPathDisplay = outposts.Select(id => new GameObject(id.ToString())).ToArray();
            foreach (var display in map.transportPathDisplay)
            {
                display.transform.SetParent(map.transform, false);
                display.SetActive(false);
            }
        }

        // the battle reports' tabs (own battles, revenges, group-war battles), each with its page, saved inactive
        private static void BattleReportsPages(prefabs.battleReports.BattleReportsPageController reports)
        {
            var groupWar = SceneData.BuildPrefab<NavItem>("groupWarNavItem");
            groupWar.transform.SetParent(reports.transform, false);
            var tabs = new[] { (reports.reportsNavItem, typeof(prefabs.battleReports.ReportsPage)),
                (reports.revengeNavItem, typeof(prefabs.battleReports.RevengePage)), (groupWar, typeof(prefabs.battleReports.GroupWarPage)) };
            foreach (var (tab, type) in tabs)
            {
                var page = SceneData.BuildPrefab(type);
                page.transform.SetParent(reports.transform, false);
                page.gameObject.SetActive(false);
                tab.payload = page.gameObject;
            }
            reports.navigation.navItems = tabs.Select(t => t.Item1).ToArray();
        }

        // the battle guide's demo fight: a unit prefab of each type, named after it, and three places on each side
        private static void BattleGuideDemo(prefabs.battleGuide.BattleGuide guide)
        {
            const System.Reflection.BindingFlags own = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var demo = (Component)typeof(prefabs.battleGuide.BattleGuide).GetField("content3D", own).GetValue(guide);
            var types = new[] { "trooper", "engineer", "support", "assault", "recon", "specops", "trooper2", "gunner", "support2", "assault2", "sniper", "response" };
            demo.GetType().GetField("unitPrefabs", own).SetValue(demo, types.Select(t => SceneData.BuildPrefab<prefabs.battleGuide.BattleGuideUnit>(t)).ToArray());
            foreach (var side in new[] { "left", "right" })
                demo.GetType().GetField(side + "Positions", own).SetValue(demo, Enumerable.Range(0, 3).Select(i =>
                {
                    var place = SceneData.BuildPrefabObject(side + i).transform;
                    place.SetParent(demo.transform, false);
                    return place;
                }).ToArray());
        }

        // a unit page's unit buttons, named after the unit types
        private static void UnitSelectors(Component page, params string[] types)
        {
            page.GetType().GetField("buttons").SetValue(page, types.Select(type =>
            {
                var button = SceneData.BuildPrefab<UnitSelector>(type);
                button.transform.SetParent(page.transform, false);
                return button;
            }).ToArray());
        }

        // a damage matrix's icons, one per battle unit type (the types it looks a ratio up by, for either side's units)
        private static void DamageIcons(DamageMatrix matrix)
        {
            matrix.icons = new[] { "trooper", "engineer", "support", "assault", "recon", "specops" }.Select(type =>
            {
                var icon = SceneData.BuildPrefab<DamageMatrixIcon>(type);
                icon.unitType = type;
                icon.transform.SetParent(matrix.transform, false);
                return icon;
            }).ToArray();
        }

        // a battle controller's unit prefabs (one per unit type, in the order of Models.con.battleUnits), its start,
        // play and defense views pointing back at it, with their positions on the battle field (one per con position;
        // the play's in three stages, from the sides to the middle) and their intro overlays (saved hidden), and the
        // camera states of a view of its own
        private static void BattleParts(battle.ABattleController b, GameObject[] unitPrefabs, GameObject[] unitNpcPrefabs)
        {
            b.unitPrefabs = unitPrefabs;
            b.unitNpcPrefabs = unitNpcPrefabs;
            b.battleSpawnPoint.transform.position = new Vector3(0f, 0f, -1.5f);
            b.defenseSpawnPoint.transform.position = new Vector3(0f, 0f, 1.5f);
            foreach (var booster in b.GetComponentsInChildren<BoosterController>(true))
                booster.boosterButtons = new[] { "power", "health" }.Select(t => SceneData.Build<BoosterButtonController>(booster.transform, t)).ToArray();
            foreach (var start in b.GetComponentsInChildren<battle.start.BattleStartController>(true))
            {
                start.battleController = b;
                DamagePrefab(start.unitUiAttackerPrefab, start.unitUiDefenderPrefab);
                start.attackerPositions = Positions<battle.start.StartPositionController>(start, "attackerPosition", -0.6f);
                start.defenderPositions = Positions<battle.PositionController>(start, "defenderPosition", 0.6f);
                Inactive(start.introUserOverlay.transform, start.introFightOverlay.transform);
            }
            foreach (var play in b.GetComponentsInChildren<battle.play.BattlePlayController>(true))
            {
                play.battleController = b;
                DamagePrefab(play.unitUiAttackerPrefab, play.unitUiDefenderPrefab);
                play.battlePositions = Stages(play, "battlePosition", -0.6f, 0.15f);
                play.defensePositions = Stages(play, "defensePosition", 0.6f, -0.15f);
                Inactive(play.introUserOverlay.transform);
            }
            foreach (var defense in b.GetComponentsInChildren<battle.defense.BattleDefenseController>(true))
            {
                defense.battleController = b;
                DamagePrefab(defense.unitUiDefenderPrefab);
                defense.positions = Positions<battle.defense.DefensePositionController>(defense, "position", 0.6f);
            }
            if (b is battle.GenericBattleController g)
            {
                g.camStartState = new CameraState(new Vector3(0f, 3f, -4f), Quaternion.Euler(30f, 0f, 0f), 50f, 1f);
                g.camMiddleState = new CameraState(new Vector3(0f, 3f, -3f), Quaternion.Euler(35f, 0f, 0f), 50f, 1f);
                g.camEndState = new CameraState(new Vector3(0f, 3f, -2f), Quaternion.Euler(40f, 0f, 0f), 50f, 1f);
            }
        }

        // a unit UI's damage number: a UnitUiDamage in a CanvasGroup
        private static void DamagePrefab(params battle.UnitUiController[] uis)
        {
            foreach (var ui in uis)
            {
                var damage = SceneData.BuildPrefab<battle.UnitUiDamage>();
                damage.gameObject.AddComponent<CanvasGroup>();
                ui.damagePrefab = damage.gameObject;
            }
        }

        private static T[] Positions<T>(Component parent, string name, float z) where T : battle.PositionController
        {
            return Enumerable.Range(0, 6).Select(i =>
            {
                var position = SceneData.Build<T>(parent.transform, name + i);
                position.transform.position = new Vector3(i * 0.3f - 0.75f, 0f, z);
                return position;
            }).ToArray();
        }

        private static battle.play.BattlePlayController.StagePositions[] Stages(Component parent, string name, float z, float step)
        {
            return Enumerable.Range(0, 6).Select(i => new battle.play.BattlePlayController.StagePositions
            {
                stages = Enumerable.Range(0, 3).Select(stage =>
                {
                    var position = SceneData.Build<battle.PositionController>(parent.transform, name + i + "stage" + stage);
                    position.transform.position = new Vector3(i * 0.3f - 0.75f, 0f, z + stage * step);
                    return position;
                }).ToArray()
            }).ToArray();
        }

        // a unit's prefab, named after its type: the unit walks by its own NavMeshAgent, its own Animator holds the
        // shoot clip, its mesh the group patch material, and a child "vfx" (off) holds its effects
        private static GameObject UnitPrefab(string type)
        {
            var unit = SceneData.BuildPrefab<battle.UnitController>(type);
            UnityEngine.Object.DestroyImmediate(unit.animator.gameObject);
            UnityEngine.Object.DestroyImmediate(unit.unitAnim.gameObject);
            UnityEngine.Object.DestroyImmediate(unit.navMeshAgent.gameObject);
            unit.animator = unit.gameObject.AddComponent<Animator>();
            unit.animator.runtimeAnimatorController.animationClips = new[] { new AnimationClip { name = type + "_idle", length = 1f },
                new AnimationClip { name = type + "_shoot", length = 0.5f }, new AnimationClip { name = type + "_die", length = 1f } };
            unit.unitAnim = unit.gameObject.AddComponent<UnitAnimator>();
            SceneData.Fill(unit.unitAnim);
            unit.navMeshAgent = unit.gameObject.AddComponent<UnityEngine.AI.NavMeshAgent>();
            unit.meshRenderer.sharedMaterials = new[] { new Material { name = "groupPatch" } };
            var vfx = SceneData.BuildPrefabObject("vfx");
            vfx.transform.SetParent(unit.transform, false);
            vfx.SetActive(false);
            return unit.gameObject;
        }

        // the town's buildings, tagged with their type, each tapped part (tagged "building"/"forSaleIcon") two levels
        // below; the money producers' and the shops' ware icons; the decorations at the data's IDs with their icons;
        // the HUD's one building menu, saved inactive
        private static void TownObjects(drataVio.town.TownController town, HeadUpDisplayController hud)
        {
            UnityEngine.Object.DestroyImmediate(hud.main.buildingMenu.gameObject);
            hud.main.buildingMenu = hud.buildingMenu;
            hud.buildingMenu.gameObject.SetActive(false);
            hud.buildingMenu._btnInfo.targetGraphic = hud.buildingMenu._btnInfo.gameObject.AddComponent<UnityEngine.UI.Image>();
            string[] money = { "tattoo", "tabledance" }, shops = { "arms", "car", "cig", "tech" };
            var types = new[] { "main", "church", "gym", "wall", "barracks", "defense", "moneyDepot" }.Concat(money)
                .Concat(shops.SelectMany(w => new[] { w, w + "Production", w + "Depot", w + "Transport" }));
            town.buildingList = types.Select(type =>
            {
                var kind = money.Contains(type) ? typeof(drataVio.town.WareBuildingController)
                    : shops.Contains(type) ? typeof(drataVio.town.TransportBuildingController) : typeof(drataVio.town.BuildingController);
                var b = (drataVio.town.BuildingController)SceneData.Build(kind, town.transform, type);
                b.tag = type;
                new GameObject("model") { tag = "building" }.transform.SetParent(b.built.transform, false);
                new GameObject("sign") { tag = "forSaleIcon" }.transform.SetParent(b.forSaleIcon.transform, false);
                var icon = (b as drataVio.town.WareBuildingController)?.waresIcon ?? (b as drataVio.town.TransportBuildingController)?.waresIcon;
                if (icon != null)
                {
                    icon.buildingType = type;
                    icon.tag = "waresIcon";
                }
                return b;
            }).ToArray();
            town.townDecorations = new[] { 1, 2 }.Select(id =>
            {
                var d = SceneData.Build<drataVio.town.VisitableDecorationController>(town.transform, "decoration" + id);
                d.decorationID = id;
                d.tag = "decoration";
                d.waresIcon.tag = "decorationWaresIcon";
                d.waresIcon.decorationController = d;
                UnityEngine.Object.DestroyImmediate(d.visitIcon);
                var visit = SceneData.Build<drataVio.town.VisitIcon>(d.transform, "visitIcon");
                visit.tag = "visitIcon";
                visit.decorationController = d;
                d.visitIcon = visit.gameObject;
                return (drataVio.town.DecorationController)d;
            }).ToArray();
        }

        // the settings pane's audio settings: music, sound and ambience, each an on/off toggle and a volume slider
        private static void VolumeSettings(prefabs.settings.SettingsPageController page)
        {
            SceneData.BuildPrefab<prefabs.settings.MusicSetting>("music").transform.SetParent(page.settingsPane.transform, false);
            SceneData.BuildPrefab<prefabs.settings.SoundSetting>("sound").transform.SetParent(page.settingsPane.transform, false);
            SceneData.BuildPrefab<prefabs.settings.AmbienceSetting>("ambience").transform.SetParent(page.settingsPane.transform, false);
        }

        // the audio sources, named after the sounds, ambiences and music tracks the code plays
        private static void Sounds(scene.audio.SoundController sound)
        {
            AudioSource[] Sources(params string[] names) => names.Select(n => SceneData.Build<AudioSource>(sound.transform, n)).ToArray();
            sound.soundSources = Sources("buttonClick", "windowOpen", "windowClose", "transferWares", "coinsSpent", "newMessage",
                "feedback", "victory", "defeat", "explosion");
            sound.ambientSources = Sources("default");
            sound.musicSources = Sources("default", "battle");
            // the sources the settings stop are the default loops
            UnityEngine.Object.DestroyImmediate(sound.ambientSource.gameObject);
            UnityEngine.Object.DestroyImmediate(sound.musicSource.gameObject);
            sound.ambientSource = sound.ambientSources[0];
            sound.musicSource = sound.musicSources[0];
        }

        // the build overlay's pages (saved inactive; a tab carries its page's tag): the strategic buildings, one item
        // named after each, and the decorations
        private static void BuildPages(Build build)
        {
            var strategic = SceneData.Build<BuildPageItems>(build.transform, "strategic", false);
            strategic.buildItems = new[] { "main", "barracks", "defense", "gym", "wall", "tattoo", "tabledance" }
                .Select(type => SceneData.Build<BuildItem>(strategic.transform, type)).ToArray();
            var decorations = SceneData.Build<DecorationPage>(build.transform, "decorations", false);
            decorations.prefab.costs.transform.SetParent(decorations.prefab.costsContainer.transform, false);
            strategic.tag = "build_strategic";
            decorations.tag = "build_decorations";
            build.pages = new[] { strategic.gameObject, decorations.gameObject };
            build.tabs = build.pages.Select(p => SceneData.Build<UnityEngine.UI.Button>(build.transform, p.name + "Tab")).ToArray();
            for (int i = 0; i < build.tabs.Length; i++) build.tabs[i].tag = build.pages[i].tag;
        }

        private static void Inactive(params Component[] components)
        {
            foreach (var c in components) c.gameObject.SetActive(false);
        }
    }

    // a call the editor saves on a slider's value change in the inspector (a persistent listener: Instantiate keeps it,
    // so a page's clone calls its own page): the target's method by name
    public sealed class SliderCall : MonoBehaviour, ISerializationCallbackReceiver
    {
        public MonoBehaviour target;
        public string method;

        public void OnBeforeSerialize() { }

        public void OnAfterDeserialize() => GetComponent<UnityEngine.UI.Slider>().onValueChanged.AddListener(_ => target.SendMessage(method));
    }
}
