// Stand-in for the game server's APIs: one case a name, each reply computed from the request and the
// player's state (reply keys are the client's reply classes' property names).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Game
    {
        /// <summary>
        /// Each case returns the object sent back as the reply. A refusal is never returned: it is
        /// thrown as whatever Refuse builds, and so is any name that matches no case. Many write
        /// cases make all their checks inside one condition and answer false when it fails. Because
        /// the operators short-circuit, a call such as Spend runs only after the cheaper checks
        /// before it have passed.
        /// </summary>
        object Call(string api, Params q, PlayerState p)
        {
            switch (api)
            {
                // The root and the image_path switch are joined as plain strings, so any separator
                // has to be in one of them.
                case "title_init": return new { image_path_root = root + (string)switches["image_path"] };
                case "user_init": return new { p.user_id, p.crypted_user_id, p.sex };
                case "transfer_do": return new { p.user_id, p.crypted_user_id };
                case "user_info": return UserInfo(p);
                // This is the same collection that user_tutorial_progress removes from, so a
                // reported tutorial drops out of later status replies. Removing an id that is not
                // there still answers true.
                case "user_tutorial_status": return p.tutorials;
                case "user_tutorial_progress":
                    p.tutorials.Remove(q.Int("tutorial_id"));
                    return true;
                // An event the player has no progress for counts as unviewed, through the default
                // EventProgress. event_info sets viewed, so opening a current event once takes it
                // off the count.
                case "user_news_count": return events.Count(e => IsCurrent(e) && !p.events.GetValueOrDefault(I(e, "id"), new EventProgress()).viewed);
                case "user_profile_update": return ProfileUpdate(p, q);
                case "task_list": return Tasks(p);
                case "task_start": return TaskStart(p, q);
                case "stage_list": return StageRows(p);
                case "scheduler":
                    // With beginner_sale_days 7, a player created six days ago gets the end date
                    // and one created eight days ago gets an empty string. Packs uses the same
                    // bound to decide whether the sale pack is listed.
                    DateTime saleEnd = p.created.AddDays(I(rules, "beginner_sale_days"));
                    return new { coin_sale_end = saleEnd > Now ? Date(saleEnd) : string.Empty };
                case "story_finish": return StoryFinish(p, q.Int("story_id"));
                case "character_list": return CatRows(p);
                case "character_release_end": return CatReleaseEnd(p, q.Int("chara_id"));
                case "character_appear":
                    Cat appearing = OwnedCat(p, q.Int("chara_id"));
                    // Only a cat out of sight (status 3) can be made to appear, and Spend is never
                    // reached for any other status. Setting appear_end to null makes the lifted
                    // comparison in CatStatus false, so the cat counts as near from now on.
                    if (CatStatus(appearing) != 3 || !Spend(p, I(rules, "force_appear_cost"))) return false;
                    appearing.appear_end = null;
                    return true;
                case "character_rename":
                    Cat renamed = OwnedCat(p, q.Int("chara_id"));
                    string name = q.Str("name").Trim();
                    // The name is trimmed first, so "  Tama " is stored as "Tama", 4 characters.
                    // It must be 1 to 12 characters long, and the cat must have reached its master
                    // naming_level. OwnedCat throws for a cat the player does not own.
                    if (name.Length == 0 || name.Length > 12 || renamed.level < I(MasterCat(renamed.id), "naming_level")) return false;
                    renamed.name = name;
                    return true;
                case "payment_character": return BuyCat(p, q.Int("chara_id"));
                case "item_list":
                    // Every master item is listed, and an item the player has none of reports an
                    // obj_value of 0 through GetValueOrDefault.
                    return Master("MasterItem").Select(i => new { obj_id = I(i, "id"), obj_value = p.items.GetValueOrDefault(I(i, "id")), item_type = I(i, "type") }).ToList();
                case "item_use": return UseItems(p, new Dictionary<int, int> { { q.Int("item_id"), q.Int("num") } });
                case "item_use_multi":
                    // item_list maps item ids, as strings, to flags. Only keys whose value is 1
                    // are used, one of each. For example {"3":1,"4":0} uses one of item 3. A
                    // missing or non-object item_list becomes an empty use, which answers true. A
                    // key that is not an integer makes int.Parse throw.
                    JsonObject flags = q.Raw["item_list"] as JsonObject ?? new JsonObject();
                    return UseItems(p, flags.Where(f => ToInt(f.Value) == 1).ToDictionary(f => int.Parse(f.Key), f => 1));
                case "payment_list_item_stage": return ItemShop();
                case "payment_item": return BuyItem(p, q.Int("shop_item_id"));
                case "collection_list":
                    // kind is looked up in MasterCollection with First, so an owned id missing
                    // from the master throws. is_set marks the collection worn as canbatch_id.
                    // Both dates are the player's creation date.
                    return p.collections.Select(id => new
                    {
                        user_id = int.Parse(p.user_id), collection_unique_id = id,
                        kind = I(Master("MasterCollection").First(c => I(c, "id") == id), "kind"),
                        new_flag = 0, insert_date = Date(p.created), update_date = Date(p.created), is_set = id == p.canbatch_id,
                    }).ToList();
                // Status 0 means not yet received and 1 means received; Receive moves a present
                // from 0 to 1.
                case "present_list": return PresentRows(p, 0);
                case "present_received_list": return PresentRows(p, 1);
                case "present_count": return p.presents.Count(x => x.status == 0);
                case "present_receive":
                    int kind = q.Int("kind"), id = q.Int("id");
                    // The present must match both kind and id among the unreceived ones, so a
                    // present already received is refused like one that does not exist.
                    Present present = p.presents.FirstOrDefault(x => x.status == 0 && x.kind == kind && x.id == id);
                    if (present == null) throw Refuse("no present " + kind + "/" + id);
                    return new List<object> { Receive(p, present) };
                // ToList snapshots the unreceived presents before any is received. The Select that
                // follows therefore never enumerates p.presents while Receive changes statuses or
                // a present gets added.
                case "present_receive_all": return p.presents.Where(x => x.status == 0).ToList().Select(x => Receive(p, x)).ToList();
                case "present_chara_reward":
                    // Only unreceived presents of obj_kind 200 (the kind StoryFinish and BuyCat
                    // grant cats as) are taken. A row is returned for each of them whatever
                    // Receive's Grant answered.
                    return p.presents.Where(x => x.status == 0 && x.obj.obj_kind == 200).ToList()
                        .Select(x => { Receive(p, x); return Reward(x.title, x.comment, x.obj); }).ToList();
                case "present_popup_info":
                    // The queued pop-ups are handed over and a fresh list takes their place, so
                    // each pop-up is sent once.
                    List<Popup> popups = p.popups;
                    p.popups = new List<Popup>();
                    return popups;
                case "present_ranking_reward": return RankingRewards(p);
                case "present_heart": return SendHearts(p, q.Ints("target_user_id_list"), false);
                case "request_heart": return SendHearts(p, q.Ints("target_user_id_list"), true);
                case "friend_list":
                    // can_present and can_request are true while the stored day lies before
                    // today's start. SendHearts stamps them with today, so each friend can be sent
                    // to once per day.
                    DateTime today = DayStart(Now);
                    return p.friends.Select(f => new
                    {
                        f.friend_id, f.friend_name, friend_facebook_id = 0, friend_twitter_id = 0, f.friend_canbatch_id,
                        friend_sns_url = string.Empty, can_present = f.present_day < today, can_request = f.request_day < today,
                    }).ToList();
                // The reply is 0 when any mail is unread and 1 otherwise, including when there is
                // no mail at all.
                case "message_check_status": return p.mails.Any(m => !m.read) ? 0 : 1;
                case "message_receive": return MessageReceive(p);
                case "message_send": return MessageSend(p, q);
                case "login_bonus": return LoginBonus(p);
                // With no event_status the full list (0) is sent; 2 limits it to ended events (see
                // EventRows).
                case "event_info_list": return EventRows(p, q.Has("event_status") ? q.Int("event_status") : 0);
                case "event_info": return EventInfo(p, q.Int("event_id"));
                case "event_ranking_reward":
                    int eventId = q.Int("event_id");
                    // reward_id is the band's 1-based position in ranking_rewards, and group_id is
                    // 1 for every band.
                    return Event(eventId)["ranking_rewards"].AsArray().Select((r, i) => new
                    {
                        event_id = eventId, group_id = 1, reward_id = i + 1, rank_from = I(r, "rank_from"), rank_to = I(r, "rank_to"), obj_list = Objs(r["obj_list"]),
                    }).ToList();
                case "event_payment_past":
                    JsonObject past = Event(q.Int("event_id"));
                    EventProgress paid = Progress(p, I(past, "id"));
                    // Only an event that is no longer current and not yet unlocked can be bought.
                    // The cost is spent only once both of those hold.
                    if (IsCurrent(past) || paid.unlocked || !Spend(p, I(past, "cost"))) return false;
                    paid.unlocked = true;
                    return true;
                case "ranking_set_event":
                    List<RankRow> ranking = Ranking(p, q.Int("event_id"));
                    // Ranking always adds the calling player, even with 0 points, so First finds a
                    // row for my. count is the whole list, rivals included.
                    return new { count = ranking.Count, all = ranking, my = ranking.First(r => r.user_id == int.Parse(p.user_id)) };
                case "puzzle_start": return PuzzleStart(p, q);
                case "puzzle_finish": return PuzzleFinish(p, q);
                case "puzzle_continue": return PuzzleContinue(p, q);
                case "payment_heart_all":
                    // Refused when the hearts are already at or above USER_MAX_HEART. Otherwise
                    // the hearts are set to the maximum, not raised by a fixed amount, and
                    // heart_date is left as it was.
                    if (p.heart >= Config("USER_MAX_HEART") || !Spend(p, Config("HEART_RECOVERY_DISPLAY_COIN"))) return false;
                    p.heart = Config("USER_MAX_HEART");
                    return true;
                case "payment_list_credit": return Packs(p, true);
                case "payment_list_item_fiat": return Packs(p, false);
                case "payment_google":
                // Both Google APIs go to Payment, which chooses coin pack or VIP ticket from the
                // receipt's productId, not from the API name.
                case "payment_google_item": return Payment(p, q);
                case "payment_apple":
                case "payment_apple_item": throw Refuse("レシートが正しくありません");
                case "vip_ticket_use": return VipTicketUse(p, q.Int("vip_ticket_id"));
                case "receive_ad_reward": return AdReward(p, q.Int("task_id"));
                case "sns_register":
                    string person = q.Str("person_id");
                    // The person id must be non-empty and linked to no other player. The same
                    // player may link it again, and the type's earlier link is overwritten.
                    if (person.Length == 0 || players.Values.Any(x => x != p && x.sns.ContainsValue(person))) return false;
                    p.sns[q.Int("type")] = person;
                    return true;
                // Dictionary.Remove answers whether the type was linked, and that becomes the
                // reply.
                case "sns_remove": return p.sns.Remove(q.Int("type"));
                case "transfer_account_create":
                    // An account is created only once per player. The name must be non-empty and
                    // unused by others, and the password needs at least 4 characters and a
                    // matching confirmation.
                    if (p.account != null || !AccountFree(p, q.Str("account")) || !GoodPassword(q.Str("passwd"), q.Str("passwd_confirm"))) return false;
                    p.account = q.Str("account");
                    p.passwd = q.Str("passwd");
                    return true;
                case "transfer_account_edit":
                    // Renaming needs the current account name and password. AccountFree ignores
                    // the player's own entry, so renaming to the same name passes.
                    if (p.account != q.Str("account_before") || p.passwd != q.Str("passwd") || !AccountFree(p, q.Str("account"))) return false;
                    p.account = q.Str("account");
                    return true;
                case "transfer_passwd_edit":
                    // Refused until an account exists. The old password must match and the new one
                    // must pass GoodPassword.
                    if (p.account == null || p.passwd != q.Str("passwd_before") || !GoodPassword(q.Str("passwd"), q.Str("passwd_confirm"))) return false;
                    p.passwd = q.Str("passwd");
                    return true;
                case "master_task": return Master("MasterTask");
                case "master_character": return Master("MasterCharacter");
                case "master_item": return Master("MasterItem");
                case "master_stage": return Master("MasterStage");
            }
            throw Refuse("unknown API " + api);
        }

        // ---- user ----

        object UserInfo(PlayerState p)
        {
            // The list starts with 0 and then holds the linked types in ascending order: links {2,
            // 1} give [0, 1, 2].
            List<int> snsList = new List<int> { 0 };
            snsList.AddRange(p.sns.Keys.OrderBy(k => k));
            // chara_level_bonus adds up the levels each cat has gained: cats at levels 3, 1 and 5
            // give 2 + 0 + 4 = 6. PuzzleFinish uses the same sum as a percentage for bonus_score.
            // vip_limit_date is null unless the VIP period runs past now.
            return new
            {
                user_id = int.Parse(p.user_id), p.name_type, p.sex, chara_level_bonus = p.cats.Sum(c => c.level - 1), p.heart,
                login_date = Date(Now), p.user_name, p.star, last_heart_recover_date = Date(p.heart_date), coin = Coins(p),
                p.crypted_user_id, p.canbatch_id, task_id = p.main_task,
                vip_limit_date = p.vip_limit > Now ? Date(p.vip_limit) : null,
                sns_url = string.Empty, sns_list = snsList, p.free_coin, p.paid_coin,
            };
        }

        /// <summary>
        /// Both parts are optional and are applied in order. A rejected name returns before the
        /// canbatch_id is looked at. A valid name followed by an unowned canbatch_id leaves the new
        /// name stored and still answers false. A canbatch_id of 0 is always accepted.
        /// </summary>
        bool ProfileUpdate(PlayerState p, Params q)
        {
            if (q.Has("name_value"))
            {
                string name = q.Str("name_value").Trim();
                if (name.Length == 0 || name.Length > 12) return false;
                p.user_name = name;
                p.name_type = q.Int("name_type");
            }
            if (q.Has("canbatch_id"))
            {
                int badge = q.Int("canbatch_id");
                if (badge != 0 && !p.collections.Contains(badge)) return false;
                p.canbatch_id = badge;
            }
            return true;
        }

        /// <summary>
        /// An account name is free when it is non-empty and no other player holds it. The player's
        /// own current account does not block it.
        /// </summary>
        bool AccountFree(PlayerState p, string account)
        {
            return account.Length > 0 && players.Values.All(x => x == p || x.account != account);
        }

        /// <summary>
        /// "abcd" with "abcd" passes; "abc" fails on length, and "abcd" with "abce" fails on the
        /// confirmation.
        /// </summary>
        static bool GoodPassword(string passwd, string confirm)
        {
            return passwd.Length >= 4 && passwd == confirm;
        }

        /// <summary>Finds the player by account and password (type 0) or by a linked SNS; the player moves to a
        /// new user_id, so the old device's id is no longer known.</summary>
        PlayerState TransferDo(Params q)
        {
            // Type 0 matches account and password. Any other type matches that SNS link's person
            // id; a player with no link of that type has null there, which never equals a string.
            int type = q.Int("type");
            PlayerState p = type == 0
                ? players.Values.FirstOrDefault(x => x.account != null && x.account == q.Str("account") && x.passwd == q.Str("passwd"))
                : players.Values.FirstOrDefault(x => x.sns.GetValueOrDefault(type) == q.Str("person_id"));
            if (p == null) throw Refuse("アカウントが見つかりません");
            string old = p.user_id;
            // The new id is one above the highest id among all players, the mover included: with
            // ids 3 and 7 the mover becomes 8. The player is re-keyed, so the old key no longer
            // finds them.
            p.user_id = (players.Values.Max(x => int.Parse(x.user_id)) + 1).ToString();
            players.Remove(old);
            players[p.user_id] = p;
            return p;
        }

        // ---- tasks and stories ----

        /// <summary>The tasks open to the player: the current main task, the tasks of the cats owned, the advert tasks.</summary>
        List<JsonObject> OpenTasks(PlayerState p)
        {
            // Category 1 lets only the current main task through. Category 2 needs an entry in
            // cat_tasks that names a cat the player owns, and the task must not be done yet. For
            // example, cat_tasks {"12": 5} opens task 12 while cat 5 is owned. Every other
            // category is always open.
            JsonObject catTasks = rules["cat_tasks"].AsObject();
            return Master("MasterTask").Where(t =>
            {
                int category = I(t, "category"), id = I(t, "task_id");
                if (category == 1) return id == p.main_task;
                if (category == 2) return catTasks[id.ToString()] != null && p.cats.Any(c => c.id == I(catTasks, id.ToString())) && !p.tasks_done.Contains(id);
                return true;
            }).ToList();
        }

        /// <summary>A task paid in stars (payment_type 1) can start with enough stars, a play-with-the-cat task (2)
        /// once a time puzzle (a category 2 stage) is won.</summary>
        List<object> Tasks(PlayerState p)
        {
            // can_progress tests the category first: category 3 depends only on the adverts left
            // today, whatever its payment type. Only after that does payment_type 1 compare stars
            // with the cost.
            return OpenTasks(p).Select(t => (object)new
            {
                category = I(t, "category"), event_id = I(t, "event_id"), task_id = I(t, "task_id"), title = (string)t["title"],
                payment_type = I(t, "payment_type"), cost = I(t, "cost"), story_id = I(t, "story_id"), end_date = string.Empty,
                can_progress = I(t, "category") == 3 ? AdsLeft(p) > 0 : I(t, "payment_type") == 1 ? p.star >= I(t, "cost")
                    : Master("MasterStage").Any(s => I(s, "category") == 2 && p.high_scores.ContainsKey(I(s, "stage_id"))),
            }).ToList();
        }

        /// <summary>
        /// The task has to be open and match category, event_id and task_id together. Only
        /// payment_type 1 is charged here, and the check comes before the deduction, so a short
        /// balance answers false with nothing spent.
        /// </summary>
        bool TaskStart(PlayerState p, Params q)
        {
            int category = q.Int("category"), id = q.Int("task_id");
            JsonObject task = OpenTasks(p).FirstOrDefault(t => I(t, "category") == category && I(t, "event_id") == q.Int("event_id") && I(t, "task_id") == id);
            if (task == null) throw Refuse("task " + id + " is not open");
            if (I(task, "payment_type") == 1)
            {
                if (p.star < I(task, "cost")) return false;
                p.star -= I(task, "cost");
            }
            if (category == 1)
            {
                // The main task moves to the next higher category 1 id in the master. With main
                // tasks 1, 2 and 5, starting 2 moves it to 5, and starting 5 sets 0. No task id
                // matches 0, so no main task is open after that.
                JsonObject next = Master("MasterTask").Where(t => I(t, "category") == 1 && I(t, "task_id") > id).OrderBy(t => I(t, "task_id")).FirstOrDefault();
                p.main_task = next == null ? 0 : I(next, "task_id");
            }
            else if (category == 2)
            {
                p.tasks_done.Add(id);
            }
            return true;
        }

        /// <summary>The story's reward once, into the presents (the client then asks present_count and shows it as a
        /// present got), and the cat whose story it is; nothing on a second finish.</summary>
        List<object> StoryFinish(PlayerState p, int storyId)
        {
            // An unknown story throws even when it is a repeat. The story is marked done before
            // anything is given, so a second finish returns an empty list.
            JsonObject story = Master("MasterStory").FirstOrDefault(s => I(s, "id") == storyId);
            if (story == null) throw Refuse("no story " + storyId);
            List<object> result = new List<object>();
            if (p.stories_done.Contains(storyId)) return result;
            p.stories_done.Add(storyId);
            // The rewards come from rules["story_rewards"], keyed by the story's reward_id as a
            // string. Each reward goes into the presents rather than straight to the player.
            List<Obj> rewards = Objs(rules["story_rewards"][I(story, "reward_id").ToString()]);
            if (rewards.Count > 0)
            {
                rewards.ForEach(o => AddPresent(p, 1, 0, (string)story["title"], "ストーリーを読んだごほうび", o));
                result.Add(new { title = (string)story["title"], comment = "ストーリーを読んだごほうび", is_character = false, reward_list = rewards });
            }
            // The cat whose master story_id is this story is granted at once, not through the
            // presents. Its row is flagged is_character.
            JsonObject cat = Master("MasterCharacter").FirstOrDefault(c => I(c, "story_id") == storyId);
            if (cat != null)
            {
                Obj o = new Obj(200, I(cat, "id"), 1);
                Grant(p, o);
                result.Add(new { title = "なかまが増えた", comment = (string)cat["name"] + "がなかまになったよ", is_character = true, reward_list = new List<Obj> { o } });
            }
            return result;
        }

        List<object> StageRows(PlayerState p)
        {
            // p.stages maps each category to the furthest stage open in it, sorted by category.
            // The target score is set only for category 2, the time puzzles.
            return p.stages.OrderBy(s => s.Key).Select(s => (object)new
            {
                category = s.Key, event_id = 0, stage_id = s.Value, tareget_score = s.Key == 2 ? I(rules, "time_target_score") : 0,
            }).ToList();
        }

        // ---- cats ----

        Cat OwnedCat(PlayerState p, int id)
        {
            Cat cat = p.cats.FirstOrDefault(c => c.id == id);
            if (cat == null) throw Refuse("cat " + id + " is not owned");
            return cat;
        }

        /// <summary>1 near, 2 on an adventure, 3 out of sight.</summary>
        int CatStatus(Cat c)
        {
            // release_end is checked first, so a cat that is both adventuring and hidden reports
            // 2. A null date compares false and never decides the status.
            if (c.release_end > Now) return 2;
            return c.appear_end > Now ? 3 : 1;
        }

        List<object> CatRows(PlayerState p)
        {
            // next_level_activity is 1 when the next level is an adventure level: with
            // adventure_levels [5, 10], a level 4 cat reports 1.
            List<int> adventures = rules["adventure_levels"].AsArray().Select(ToInt).ToList();
            return p.cats.Select(c => (object)new
            {
                master_id = c.id, c.name, status = CatStatus(c), c.level, c.exp,
                release_end = Date(c.release_end), appear_end = Date(c.appear_end),
                time_schedule = I(MasterCat(c.id), "time_schedule"),
                force_release_end_cost = I(rules, "force_release_end_cost"), force_appear_cost = I(rules, "force_appear_cost"),
                next_level_activity = adventures.Contains(c.level + 1) ? 1 : 0,
            }).ToList();
        }

        /// <summary>Calls a cat back from its adventure at once, for coins; it hands over what it found.</summary>
        List<object> CatReleaseEnd(PlayerState p, int id)
        {
            Cat cat = OwnedCat(p, id);
            // Only a cat on an adventure (status 2) can be called back. Setting release_end to now
            // makes CatStatus stop reporting 2 from this moment on.
            if (CatStatus(cat) != 2 || !Spend(p, I(rules, "force_release_end_cost"))) return new List<object>();
            Obj found = cat.found;
            cat.release_end = Now;
            cat.found = null;
            // A cat that found nothing still costs the coins and answers an empty list. Grant's
            // result is not checked.
            if (found == null) return new List<object>();
            Grant(p, found);
            return new List<object> { Reward("冒険から帰ってきた", cat.name + "が見つけてきたよ", found) };
        }

        bool BuyCat(PlayerState p, int id)
        {
            JsonObject cat = MasterCat(id);
            // The cat must be marked for sale (flag_buy 1) and not yet owned. Spend is the last
            // check, so nothing is charged when an earlier one fails.
            if (I(cat, "flag_buy") != 1 || p.cats.Any(c => c.id == id) || !Spend(p, I(cat, "coin"))) return false;
            return Grant(p, new Obj(200, id, 1));
        }

        // ---- items ----

        bool UseItems(PlayerState p, Dictionary<int, int> use)
        {
            // Every count is checked before any is taken, so one short item leaves all counts
            // untouched. An item the player never had counts as 0.
            if (use.Any(u => p.items.GetValueOrDefault(u.Key) < u.Value)) return false;
            foreach (KeyValuePair<int, int> u in use) p.items[u.Key] -= u.Value;
            return true;
        }

        List<object> ItemShop()
        {
            // Each shop row is priced in kind 120, the kind this class grants coins as. The offer
            // window runs from today's start to tomorrow's. The name comes from the MasterItem
            // entry the row's obj_id names.
            return shop["items"].AsArray().Select(i => (object)new
            {
                id = I(i, "id"), shop_id = 1, name = (string)Master("MasterItem").First(m => I(m, "id") == I(i, "obj_id"))["name"],
                obj_kind = 210, obj_id = I(i, "obj_id"), obj_value = I(i, "obj_value"), purchase_kind = 120, purchase_id = 1,
                purchase_value = I(i, "purchase_value"), limit = 0, info = (string)i["info"], from_date = Date(DayStart(Now)),
                to_date = Date(DayStart(Now).AddDays(1)), limit_current = 0,
            }).ToList();
        }

        /// <summary>shop_item_id is the item (1..4) that the shop row sells.</summary>
        bool BuyItem(PlayerState p, int itemId)
        {
            JsonNode row = shop["items"].AsArray().FirstOrDefault(i => I(i, "obj_id") == itemId);
            if (row == null) throw Refuse("item " + itemId + " is not sold");
            // Coins are compared first, then the item is granted, and only then is the price
            // spent. A Grant that answers false ends the call before any coins are taken.
            if (Coins(p) < I(row, "purchase_value") || !Grant(p, new Obj(210, itemId, I(row, "obj_value")))) return false;
            return Spend(p, I(row, "purchase_value"));
        }

        // ---- presents, friends, mail ----

        static object Reward(string title, string comment, Obj o)
        {
            return new { title, comment, reward_list = new List<Obj> { o } };
        }

        List<object> PresentRows(PlayerState p, int status)
        {
            // Newest update first. from_user_canbatch_id falls back to 0 when the sender is not
            // among the friends. Every row shows a 30-day window from its insert date and an
            // expired_flag of 0.
            return p.presents.Where(x => x.status == status).OrderByDescending(x => x.update_date).Select(x => (object)new
            {
                x.id, x.kind, type = 1, expired_flag = 0, x.from_user_id, user_id = int.Parse(p.user_id),
                from_user_canbatch_id = p.friends.Where(f => f.friend_id == x.from_user_id).Select(f => f.friend_canbatch_id).FirstOrDefault(),
                from_user_sns_url = string.Empty, x.status, x.obj, x.title, x.comment,
                from_date = Date(x.insert_date), to_date = Date(x.insert_date.AddDays(30)), insert_date = Date(x.insert_date), update_date = Date(x.update_date),
            }).ToList();
        }

        object Receive(PlayerState p, Present present)
        {
            // A heart request (obj_kind 101) is granted as a new object whose obj_id is the
            // sender's user id, not the present's own object. The status changes only when Grant
            // succeeds, so a refused present stays unreceived.
            bool result = Grant(p, present.obj.obj_kind == 101 ? new Obj(101, present.from_user_id, 1) : present.obj);
            if (result)
            {
                present.status = 1;
                present.update_date = Now;
            }
            return new { present.kind, present.id, result };
        }

        /// <summary>Sends (or asks for) a heart to each friend not yet sent to today. A friend who is a player gets
        /// a present (a heart, or a request to answer); any other friend answers a request with a heart.</summary>
        List<int> SendHearts(PlayerState p, List<int> targets, bool request)
        {
            DateTime today = DayStart(Now);
            List<int> sent = new List<int>();
            // Only friends in targets whose stamp for this action is before today are handled. For
            // example, targets [4, 9] where friend 4 already had one today handles only 9.
            foreach (Friend f in p.friends.Where(f => targets.Contains(f.friend_id) && (request ? f.request_day : f.present_day) < today))
            {
                if (request) f.request_day = today;
                else f.present_day = today;
                PlayerState friend;
                Obj heart = new Obj(request ? 101 : 100, 1, 1);
                // A friend who is a player gets the present from this player. For a friend who is
                // not a player, only a request gets an answer: a heart back into this player's own
                // presents. A plain send to such a friend adds nothing, yet still counts as sent.
                if (players.TryGetValue(f.friend_id.ToString(), out friend)) AddPresent(friend, 2, int.Parse(p.user_id), "ハート", p.user_name + (request ? "がハートをほしがっています" : "からハートが届きました"), heart);
                else if (request) AddPresent(p, 2, f.friend_id, "ハート", f.friend_name + "からハートが届きました", new Obj(100, 1, 1));
                sent.Add(f.friend_id);
            }
            return sent;
        }

        object MessageReceive(PlayerState p)
        {
            // The first unread mail is taken, or else the newest one again. receive_day is set
            // only when a mail is read for the first time.
            Mail mail = p.mails.FirstOrDefault(m => !m.read) ?? p.mails.LastOrDefault();
            if (mail == null) throw Refuse("no mail");
            if (!mail.read) mail.receive_day = Now;
            mail.read = true;
            return new
            {
                user_id = int.Parse(p.user_id), receive_day = Date(mail.receive_day), type = 1, mail.from_user_id, create_day = Date(mail.create_day),
                mail.done_send, mail.message, from_user_name_type = 0, mail.from_user_name, from_user_sns_url = string.Empty,
                from_user_canbatch_id = p.friends.Where(f => f.friend_id == mail.from_user_id).Select(f => f.friend_canbatch_id).FirstOrDefault(),
            };
        }

        /// <summary>A reply marks the mail answered; the message goes to the player it names, or else to another player at random.</summary>
        bool MessageSend(PlayerState p, Params q)
        {
            string message = q.Str("message").Trim();
            if (message.Length == 0) return false;
            // A missing to_user_id is 0. The newest unanswered mail from that sender is marked
            // answered, whether or not the message gets delivered.
            int to = q.Has("to_user_id") ? q.Int("to_user_id") : 0;
            Mail answered = p.mails.LastOrDefault(m => m.from_user_id == to && !m.done_send);
            if (answered != null) answered.done_send = true;
            List<PlayerState> others = players.Values.Where(x => x != p).ToList();
            PlayerState target = others.FirstOrDefault(x => x.user_id == to.ToString());
            // A random player gets the message only when no id was given. A given id that is no
            // player delivers nowhere, yet the reply is still true.
            if (target == null && to == 0 && others.Count > 0) target = others[Random.Shared.Next(others.Count)];
            if (target != null) target.mails.Add(new Mail { from_user_id = int.Parse(p.user_id), from_user_name = p.user_name, message = message, create_day = Now });
            return true;
        }

        /// <summary>Today's cat fortune (one pick, two for a VIP) once a game day, and any bonus a VIP ticket
        /// queued; the picked boxes are given at once.</summary>
        List<object> LoginBonus(PlayerState p)
        {
            DateTime today = DayStart(Now);
            // The day's bonus is added once a game day, at the front. A VIP at that moment gets
            // two picks.
            if (p.bonus_day < today)
            {
                p.bonus_day = today;
                p.bonuses.Insert(0, new Bonus { bonus_type = 1, picks = p.vip_limit > Now ? 2 : 1, day = today });
            }
            List<Obj> boxes = Objs(rules["login_bonus"]["boxes"]);
            List<object> result = new List<object>();
            foreach (Bonus b in p.bonuses)
            {
                // The first box is the day's index since DateTime.MinValue modulo the box count,
                // so each day starts one box further on. For example, a day index of 738002 with 5
                // boxes starts at box 2; two picks starting at box 4 wrap to boxes 4 and 0.
                int first = (int)(b.day - DateTime.MinValue).TotalDays % boxes.Count;
                List<int> picked = Enumerable.Range(0, b.picks).Select(k => (first + k) % boxes.Count).ToList();
                picked.ForEach(i => Grant(p, boxes[i]));
                result.Add(new
                {
                    bonus_id = I(rules["login_bonus"], "bonus_id"), b.bonus_type, from_date = Date(b.day), to_date = Date(b.day.AddDays(1).AddSeconds(-1)), bonus_list = boxes,
                    result_list = boxes.Select((o, i) => new { is_present = picked.Contains(i), o.obj_kind, o.obj_id, o.obj_value }).ToList(),
                });
            }
            // Every queued bonus is paid in this one call and the queue is emptied. A second call
            // on the same day returns an empty list unless a VIP ticket has queued another bonus
            // since.
            p.bonuses.Clear();
            return result;
        }

        int AdsLeft(PlayerState p)
        {
            // A new day gives back the full allowance. Otherwise what is left is the maximum minus
            // today's views: with a maximum of 3 and 2 views, 1 is left.
            return p.ad_day < DayStart(Now) ? Config("VIEW_AD_MAX_COUNT_PER_DAY") : Config("VIEW_AD_MAX_COUNT_PER_DAY") - p.ad_count;
        }

        List<object> AdReward(PlayerState p, int taskId)
        {
            // The task id must belong to a category 3 task. The view count restarts at 1 on a new
            // day and is stamped with today before the coins are granted.
            if (!Master("MasterTask").Any(t => I(t, "category") == 3 && I(t, "task_id") == taskId)) throw Refuse("task " + taskId + " is no advert");
            if (AdsLeft(p) <= 0) throw Refuse("今日の動画はもう見ました");
            p.ad_count = p.ad_day < DayStart(Now) ? 1 : p.ad_count + 1;
            p.ad_day = DayStart(Now);
            Obj coins = new Obj(120, 2, Config("VIEW_AD_REWARD_COIN_NUM"));
            if (!Grant(p, coins)) throw Refuse("コインの所持上限です");
            return new List<object> { Reward("動画を見てくれてありがとう", "ごほうびだよ", coins) };
        }

        // ---- events ----

        static EventProgress Progress(PlayerState p, int eventId)
        {
            // A progress entry is created here when missing. IsClear, the news count and Ranking
            // read with GetValueOrDefault instead, so they add no entry.
            EventProgress e;
            if (!p.events.TryGetValue(eventId, out e)) p.events[eventId] = e = new EventProgress();
            return e;
        }

        static bool IsClear(PlayerState p, JsonObject e)
        {
            return p.events.GetValueOrDefault(I(e, "id"), new EventProgress()).clear;
        }

        /// <summary>play_status: 1 current; past ones 0 locked, 2 joined (paid), cleared 4 in the full list
        /// (event_status 0; 2 and 4 sort as past there) and 3 in the list of past events (event_status 2).</summary>
        List<object> EventRows(PlayerState p, int status)
        {
            // With status 2 only events whose end has passed are listed. A past event reports 3 or
            // 4 once cleared, 2 if bought, and 0 otherwise. Past events that are not cleared get a
            // progress entry through Progress.
            return events.Where(e => status != 2 || EventTo(e) < Now).Select(e =>
            {
                int play = 1;
                if (!IsCurrent(e)) play = IsClear(p, e) ? (status == 2 ? 3 : 4) : Progress(p, I(e, "id")).unlocked ? 2 : 0;
                return (object)new
                {
                    id = I(e, "id"), type = I(e, "type"), name = (string)e["name"], from_date = Date(EventFrom(e)), to_date = Date(EventTo(e)),
                    info_start = Date(EventFrom(e)), info_end = Date(EventTo(e)), cost = I(e, "cost"), banner = (string)e["banner"],
                    banner_path = (string)e["banner_path"], play_status = play,
                };
            }).ToList();
        }

        object EventInfo(PlayerState p, int id)
        {
            JsonObject e = Event(id);
            EventProgress progress = Progress(p, id);
            progress.viewed = true;
            // The next stage is the first listed stage not yet cleared. FirstOrDefault gives 0
            // when all are cleared, and then next_stage is null.
            int next = e["stages"].AsArray().Select(ToInt).FirstOrDefault(s => !progress.cleared.Contains(s));
            JsonObject stage = next == 0 ? null : MasterStage(1, id, next);
            List<JsonNode> sheets = e["rewards"].AsArray().ToList();
            // firstOpen is the first sheet still above the points, or -1 when all are passed, in
            // which case no row is marked next. With sheets at 100, 300 and 600 and 350 points,
            // the third row is next, with 300 before it and 600 to reach.
            int firstOpen = sheets.FindIndex(r => I(r, "point") > progress.points);
            return new
            {
                id, type = I(e, "type"), name = (string)e["name"], rule = (string)e["rule"], from_date = Date(EventFrom(e)), to_date = Date(EventTo(e)),
                info_start = Date(EventFrom(e)), info_end = Date(EventTo(e)), cost = I(e, "cost"), banner = (string)e["banner"], banner_path = (string)e["banner_path"],
                is_clear = IsClear(p, e),
                next_stage = stage == null ? null : new { category = I(stage, "category"), event_id = I(stage, "event_id"), stage_id = next, tareget_score = 0 },
                current_reward_point = progress.points,
                reward = sheets.Select((r, i) => new
                {
                    is_next_reward = i == firstOpen, before_reward_point = i == 0 ? 0 : I(sheets[i - 1], "point"), next_reward_point = I(r, "point"),
                    next_reward_obj = new[] { ToObj(r["obj"]) }.Select(o => new { event_id = id, reward_id = i + 1, reward_number = 1, o.obj_kind, o.obj_id, o.obj_value }).ToList(),
                }).ToList(),
            };
        }

        /// <summary>
        /// One row of the event ranking. rank is filled in by Ranking after sorting, and sns_url
        /// stays empty.
        /// </summary>
        sealed class RankRow
        {
            public int rank, user_id, score, canbatch_id;
            public string crypted_user_id, name, sns_url = string.Empty;
        }

        /// <summary>The event's rivals and every player with points in it, best first.</summary>
        List<RankRow> Ranking(PlayerState p, int eventId)
        {
            // Rivals come from the event's own JSON. Then every player with points in the event is
            // added, and the caller even with none.
            List<RankRow> rows = Event(eventId)["rivals"].AsArray().Select(r => new RankRow
            {
                user_id = I(r, "user_id"), crypted_user_id = string.Empty, name = (string)r["name"], score = I(r, "score"), canbatch_id = I(r, "canbatch_id"),
            }).ToList();
            foreach (PlayerState x in players.Values.Where(x => x == p || x.events.GetValueOrDefault(eventId, new EventProgress()).points > 0))
            {
                rows.Add(new RankRow { user_id = int.Parse(x.user_id), crypted_user_id = x.crypted_user_id, name = x.user_name, score = x.events.GetValueOrDefault(eventId, new EventProgress()).points, canbatch_id = x.canbatch_id });
            }
            // OrderByDescending is stable and rivals were added first, so a rival ties ahead of a
            // player. Ranks are positions, so a tie still gets two ranks: scores 500 and 500 rank
            // 1 and 2.
            rows = rows.OrderByDescending(r => r.score).ToList();
            for (int i = 0; i < rows.Count; i++) rows[i].rank = i + 1;
            return rows;
        }

        /// <summary>The ranking reward of each ended event the player took part in, once.</summary>
        List<object> RankingRewards(PlayerState p)
        {
            List<object> result = new List<object>();
            // Only ended events where the player scored and has not been rewarded yet are taken.
            foreach (JsonObject e in events.Where(e => EventTo(e) < Now && p.events.ContainsKey(I(e, "id")) && p.events[I(e, "id")].points > 0 && !p.events[I(e, "id")].ranking_given))
            {
                // The flag is set before the band is sought, so a rank that falls in no band is
                // marked given and never rewarded later.
                p.events[I(e, "id")].ranking_given = true;
                int rank = Ranking(p, I(e, "id")).First(r => r.user_id == int.Parse(p.user_id)).rank;
                // The band is the first whose rank_from to rank_to range holds the rank: rank 7
                // with bands 1–3 and 4–10 takes the second.
                JsonNode band = e["ranking_rewards"].AsArray().FirstOrDefault(r => I(r, "rank_from") <= rank && rank <= I(r, "rank_to"));
                if (band == null) continue;
                List<Obj> rewards = Objs(band["obj_list"]);
                rewards.ForEach(o => AddPresent(p, 1, 0, "ランキング報酬", (string)e["name"] + " " + rank + "位", o));
                result.Add(new { title = "ランキング報酬", comment = (string)e["name"] + " " + rank + "位", is_character = false, reward_list = rewards });
            }
            return result;
        }

        // ---- puzzle ----

        bool IsStageOpen(PlayerState p, int category, int eventId, int stageId)
        {
            // An event stage must be listed in the event, and the event must be current or bought.
            // A main stage is open up to the furthest stage stored for its category.
            if (eventId != 0)
            {
                JsonObject e = Event(eventId);
                return e["stages"].AsArray().Select(ToInt).Contains(stageId) && (IsCurrent(e) || Progress(p, eventId).unlocked);
            }
            return p.stages.ContainsKey(category) && stageId <= p.stages[category];
        }

        /// <summary>The cat that plays: the newest one near the player.</summary>
        Cat Partner(PlayerState p)
        {
            // The last cat that is near plays. When none is near, the first cat plays, whatever
            // its status.
            return p.cats.LastOrDefault(c => CatStatus(c) == 1) ?? p.cats[0];
        }

        object PuzzleStart(PlayerState p, Params q)
        {
            int category = q.Int("category"), eventId = q.Int("event_id"), stageId = q.Int("stage_id");
            JsonObject stage = MasterStage(category, eventId, stageId);
            // MasterStage is read before the open check, so a stage missing from the master fails
            // there first.
            if (!IsStageOpen(p, category, eventId, stageId)) throw Refuse("stage " + stageId + " is not open");
            if (p.heart <= 0) throw Refuse("ハートが足りません");
            // Starting with hearts full resets heart_date, which user_info reports as
            // last_heart_recover_date. Starting below full leaves it as it was.
            if (p.heart >= Config("USER_MAX_HEART")) p.heart_date = Now;
            p.heart--;
            // The new session replaces any unfinished puzzle, so only the latest start can be
            // finished or continued.
            p.puzzle = new Session { category = category, event_id = eventId, stage_id = stageId };
            Cat cat = Partner(p);
            return new
            {
                stage = StageRow(stage),
                continue_object = new
                {
                    id = ToInt(stage["continue_id"]), obj = new List<Obj> { new Obj(120, 1, Config("PUZZULE_CONTINUE_CREDIT")) },
                    recovery_turn_value = Config("PUZZULE_CONTINUE_TURN"), recovery_time_value = category == 2 ? I(rules, "time_continue_seconds") : 0,
                },
                chara = new { cat.id, cat.level, cat.exp },
                target_score = category == 2 ? I(rules, "time_target_score") : 0,
            };
        }

        /// <summary>
        /// continue_id is sent as a string here, while PuzzleStart and PuzzleContinue read it with
        /// ToInt.
        /// </summary>
        static object StageRow(JsonObject s)
        {
            return new
            {
                category = I(s, "category"), event_id = I(s, "event_id"), stage_id = I(s, "stage_id"), quest_name = (string)s["quest_name"],
                difficulty = I(s, "difficulty"), continue_id = s["continue_id"].ToString(), story_id = I(s, "story_id"),
                first_reward_free_credit = I(s, "first_reward_free_credit"), reward_coin = I(s, "reward_coin"),
            };
        }

        /// <summary>
        /// Finishing or continuing needs the exact category, event and stage that the stored
        /// session started.
        /// </summary>
        Session OpenSession(PlayerState p, Params q)
        {
            Session s = p.puzzle;
            if (s == null || s.category != q.Int("category") || s.event_id != q.Int("event_id") || s.stage_id != q.Int("stage_id")) throw Refuse("no such puzzle is being played");
            return s;
        }

        /// <summary>A win records the score, gives a star, the coins (stage coins plus one a move left) and the
        /// heart back, grows the cat (off on an adventure at some levels) and opens the next stage.</summary>
        object PuzzleFinish(PlayerState p, Params q)
        {
            Session s = OpenSession(p, q);
            // The session is cleared before anything else, so a repeated finish is refused by
            // OpenSession.
            p.puzzle = null;
            bool win = q.Int("play_result") == 1;
            JsonObject stage = MasterStage(s.category, s.event_id, s.stage_id);
            // The score is clamped to the range 0 to SCORE_MAX: −5 becomes 0, and 1200 with a
            // maximum of 999 becomes 999.
            int score = Math.Min(Math.Max(q.Int("score"), 0), Config("SCORE_MAX"));
            int high = p.high_scores.GetValueOrDefault(s.stage_id);
            Cat cat = Partner(p);
            int lv = cat.level, exp = cat.exp, max = I(MasterCat(cat.id), "max_level");
            List<Obj> rewards = new List<Obj>();
            int openStory = 0;
            object next = null;
            bool released = false;
            if (win)
            {
                // A first win is tested before the score is stored. A loss gives no rewards and no
                // progress, and the heart spent at start is not returned.
                bool first = !p.high_scores.ContainsKey(s.stage_id);
                p.high_scores[s.stage_id] = Math.Max(score, high);
                rewards.Add(new Obj(110, 1, 1));
                // The coins are the stage's first_reward_free_credit plus one for each move left,
                // with a negative rest counting as 0: 10 plus 3 moves gives 13.
                rewards.Add(new Obj(120, 2, I(stage, "first_reward_free_credit") + Math.Max(q.Int("rest_value"), 0)));
                rewards.Add(new Obj(100, 1, 1));
                rewards.ForEach(o => Grant(p, o));
                List<JsonObject> levels = Master("MasterCharacterExp");
                cat.exp += I(rules, "exp_per_win");
                while (cat.level < max && levels.Any(l => I(l, "lv") == cat.level + 1 && I(l, "exp") <= cat.exp)) cat.level++;
                // An adventure starts only when this win raised the level and the new level is an
                // adventure level. The find is chosen by the level modulo the number of finds.
                if (cat.level > lv && rules["adventure_levels"].AsArray().Select(ToInt).Contains(cat.level))
                {
                    released = true;
                    List<Obj> finds = Objs(rules["adventure_finds"]);
                    cat.found = finds[cat.level % finds.Count];
                    cat.release_end = Now.AddHours(I(rules, "adventure_hours"));
                }
                JsonObject nextStage;
                if (s.event_id == 0)
                {
                    if (first) openStory = I(stage, "story_id");
                    nextStage = NextMasterStage(s.category, 0, s.stage_id);
                    // A main stage's story opens only on the first win. The next stage opens only
                    // when the won stage was the furthest in its category, so replaying an older
                    // stage does not move the progress.
                    if (nextStage != null && p.stages.GetValueOrDefault(s.category) == s.stage_id) p.stages[s.category] = I(nextStage, "stage_id");
                }
                else
                {
                    EventProgress e = Progress(p, s.event_id);
                    if (!e.cleared.Contains(s.stage_id)) e.cleared.Add(s.stage_id);
                    EventPoints(p, s.event_id, score);
                    // After an event stage the next one is the first not cleared. The event counts
                    // as clear once none is left.
                    int following = Event(s.event_id)["stages"].AsArray().Select(ToInt).FirstOrDefault(x => !e.cleared.Contains(x));
                    e.clear = following == 0;
                    nextStage = following == 0 ? null : MasterStage(s.category, s.event_id, following);
                }
                if (nextStage != null) next = StageRow(nextStage);
            }
            return new
            {
                score, bonus_score = score * p.cats.Sum(c => c.level - 1) / 100, high_score = Math.Max(score, high), high_score_renew = win && score > high,
                chara = new { chara_id = cat.id, lv, exp, exp_after = cat.exp, lv_after = cat.level, is_lvmax = cat.level >= max, is_released = released, release_end_date = Date(cat.release_end) },
                reward = rewards, open_story_id = openStory, next_stage = next,
                is_force_to_main = s.event_id != 0 && !IsCurrent(Event(s.event_id)),
            };
        }

        /// <summary>Adds event points; each reward sheet passed goes to the presents, with a pop-up in a small event
        /// (type 2x: only its wins ask for pop-ups).</summary>
        void EventPoints(PlayerState p, int eventId, int points)
        {
            JsonObject e = Event(eventId);
            EventProgress progress = Progress(p, eventId);
            progress.points += points;
            List<JsonNode> sheets = e["rewards"].AsArray().ToList();
            // Several sheets can be passed at once. With sheets at 100 and 300, gaining 350 from 0
            // gives both and leaves rewards_given at 2.
            for (; progress.rewards_given < sheets.Count && I(sheets[progress.rewards_given], "point") <= progress.points; progress.rewards_given++)
            {
                Obj o = ToObj(sheets[progress.rewards_given]["obj"]);
                AddPresent(p, 1, 0, (string)e["name"], "ポイント報酬", o);
                // Pop-ups are added only for event types 20 to 29, because the integer division by
                // 10 must give 2.
                if (I(e, "type") / 10 == 2) p.popups.Add(new Popup { title = (string)e["name"], comment = I(sheets[progress.rewards_given], "point") + "ポイント達成！", reward_list = new List<Obj> { o } });
            }
        }

        object PuzzleContinue(PlayerState p, Params q)
        {
            Session s = OpenSession(p, q);
            int cost = Config("PUZZULE_CONTINUE_CREDIT");
            // The continue is refused before the count rises, so a failed payment leaves the
            // session as it was.
            if (!Spend(p, cost)) throw Refuse("コインが足りません");
            s.continue_count++;
            int turns = Config("PUZZULE_CONTINUE_TURN"), seconds = s.category == 2 ? I(rules, "time_continue_seconds") : 0;
            List<Obj> price = new List<Obj> { new Obj(120, 1, cost) };
            return new
            {
                user_obj = new List<Obj> { new Obj(120, 1, Coins(p)) }, s.continue_count, recovery_turn_value = turns, recovery_time_value = seconds,
                continue_object = new { id = ToInt(MasterStage(s.category, s.event_id, s.stage_id)["continue_id"]), number = s.continue_count, recovery_turn_value = turns, recovery_time_value = seconds, obj = price },
            };
        }

        // ---- shop ----

        /// <summary>Coin packs (the first-purchase pack while the beginner sale runs) or VIP tickets.</summary>
        List<object> Packs(PlayerState p, bool coins)
        {
            bool sale = p.created.AddDays(I(rules, "beginner_sale_days")) > Now;
            // Coin rows with a non-zero sale_type are listed only during the beginner sale. VIP
            // tickets are never filtered.
            return shop[coins ? "coin_packs" : "vip_tickets"].AsArray().Where(r => !coins || I(r, "sale_type") == 0 || sale).Select(r => (object)new
            {
                id = I(r, "id"), kind = coins ? 1 : 2, product_id = (string)r["product_id"], name = (string)r["name"], price = I(r, "price"),
                pay_credit = I(r, "pay_credit"), free_credit = I(r, "free_credit"), limit = I(r, "limit"), sale_type = I(r, "sale_type"),
                from_date = Date(p.created), to_date = Date(p.created.AddDays(I(rules, "beginner_sale_days"))), info = (string)r["info"] ?? string.Empty,
                is_limit_over = I(r, "limit") > 0 && p.packs_bought.GetValueOrDefault(I(r, "id")) >= I(r, "limit"),
                credit = I(r, "pay_credit") + I(r, "free_credit"), is_credit = coins, base_price = coins ? I(r, "base_price") : I(r, "price"),
            }).ToList();
        }

        /// <summary>A receipt is Google's purchase JSON, taken only with the signature that the store's key made (the
        /// App Store, which has no stand-in, issued none). Its product is a coin pack or a VIP ticket, whichever API is
        /// asked. A store order is granted once (50501 again for this player, 50502 when another player had it).</summary>
        object Payment(PlayerState p, Params q)
        {
            string receipt = q.Str("receipt");
            // The signature is checked against the receipt text exactly as sent. The JSON is
            // parsed only afterwards.
            if (!SignedByStore(receipt, q.Str("signature"))) throw Refuse("レシートが正しくありません");
            JsonObject store = JsonNode.Parse(receipt).AsObject();
            string order = (string)store["orderId"];
            // ReceiptDone is checked first, so ReceiptOfOther can only concern another player's
            // order.
            if (p.orders.Contains(order)) throw new ApiError(ReceiptDone, "受け取り済みです");
            if (players.Values.Any(x => x.orders.Contains(order))) throw new ApiError(ReceiptOfOther, "受け取り済みです");
            // A product that is in both lists is treated as a coin pack.
            JsonNode row = shop["coin_packs"].AsArray().FirstOrDefault(r => (string)r["product_id"] == (string)store["productId"]);
            bool coins = row != null;
            row = row ?? shop["vip_tickets"].AsArray().FirstOrDefault(r => (string)r["product_id"] == (string)store["productId"]);
            if (row == null) throw Refuse("no such product");
            if (I(row, "limit") > 0 && p.packs_bought.GetValueOrDefault(I(row, "id")) >= I(row, "limit")) throw Refuse("購入上限です");
            int credit = coins ? I(row, "pay_credit") + I(row, "free_credit") : 0;
            // Both coin caps are checked before either balance changes. A ticket skips this check,
            // although its pay_credit and free_credit are still added below.
            if (coins && (p.paid_coin + I(row, "pay_credit") > Config("CREDIT_MAX_PAY") || p.free_coin + I(row, "free_credit") > Config("CREDIT_MAX_FREE"))) throw Refuse("コインの所持上限です");
            p.paid_coin += I(row, "pay_credit");
            p.free_coin += I(row, "free_credit");
            if (!coins) p.vip_tickets[I(row, "id")] = p.vip_tickets.GetValueOrDefault(I(row, "id")) + 1;
            p.packs_bought[I(row, "id")] = p.packs_bought.GetValueOrDefault(I(row, "id")) + 1;
            p.orders.Add(order);
            p.payment_seq++;
            // payment_id counts this player's payments from 1. A coin pack is reported as coins of
            // its total credit, a ticket as one of its own id.
            return new
            {
                payment_id = p.payment_seq, transaction_id = order, price = I(row, "price"), credit,
                pay_credit = I(row, "pay_credit"), free_credit = I(row, "free_credit"), obj_kind = coins ? 120 : 210, obj_id = coins ? 1 : I(row, "id"), obj_value = coins ? credit : 1,
            };
        }

        /// <summary>Checks the signature (SHA1withRSA, base64) as a Google receipt's is checked, with the store's public key.</summary>
        bool SignedByStore(string receipt, string signature)
        {
            // A buffer of the text's length always holds the decoded bytes, since base64 decodes
            // to fewer bytes than it has characters. Bad base64 or a missing StoreKey answers
            // false.
            byte[] sig = new byte[signature.Length];
            int length, read;
            if (StoreKey == null || !Convert.TryFromBase64String(signature, sig, out length)) return false;
            using (RSA rsa = RSA.Create())
            {
                // StoreKey is read as base64 SubjectPublicKeyInfo, the form
                // NativeBillingUtil.PublicKey exports. The check is SHA-1 with PKCS#1 v1.5 over
                // the UTF-8 bytes, as NativeBillingUtil.Buy signs.
                rsa.ImportSubjectPublicKeyInfo(Convert.FromBase64String(StoreKey), out read);
                return rsa.VerifyData(Encoding.UTF8.GetBytes(receipt), sig.AsSpan(0, length), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            }
        }

        /// <summary>Uses a VIP ticket: VIP days added, its rewards given (a cat among them), a second fortune queued.</summary>
        List<object> VipTicketUse(PlayerState p, int ticketId)
        {
            if (p.vip_tickets.GetValueOrDefault(ticketId) <= 0) throw Refuse("チケットがありません");
            JsonNode ticket = shop["vip_tickets"].AsArray().First(t => I(t, "id") == ticketId);
            p.vip_tickets[ticketId]--;
            // A VIP period is extended from its current end if it is still running, and otherwise
            // from now: 3 days left plus a 30-day ticket ends 33 days from now.
            p.vip_limit = (p.vip_limit > Now ? p.vip_limit.Value : Now).AddDays(I(ticket, "days"));
            List<Obj> rewards = Objs(ticket["rewards"]);
            rewards.ForEach(o => Grant(p, o));
            // The queued two-pick bonus is paid by the next login_bonus call, even on a day whose
            // own bonus was already taken.
            p.bonuses.Add(new Bonus { bonus_type = 1, picks = 2, day = DayStart(Now) });
            return new List<object> { new { title = (string)ticket["name"], comment = "VIPになりました", is_character = rewards.Any(o => o.obj_kind == 200), reward_list = rewards } };
        }
    }
}
