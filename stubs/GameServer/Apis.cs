// Stands in for the game's own server: each API path, what it does to the player's record and what it answers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

/// <summary>
/// Answers carry the keys and value types that the game's readers use: numbers as strings (they
/// use "as string" and int.Parse), the parts that GameProgressManager.syncResult hands on (user,
/// user_extra, money, world, items, inventory_items, inventories, my_team, stage_clear_log,
/// player_prop_prices, invitations, is_boss), and an error as err_code with err_msg.
/// </summary>
public sealed partial class GameServer
{
    const long Day = 24 * 60 * 60;
    const long Week = 7 * Day;

    Dictionary<string, Func<NameValueCollection, string>> Apis()
    {
        return new Dictionary<string, Func<NameValueCollection, string>>
        {
            ["check_health.php"] = q => Json(new JsonObject { ["server_status"] = "ok" }),
            ["ping.php"] = q => Json(new JsonObject { ["server_status"] = "ok" }),
            ["notice.php"] = q => Json(Localized(seed["notice"], q["lang"])),
            ["get_guest_id.php"] = q => Json(new JsonObject { ["guest_id"] = "guest_" + Guid.NewGuid().ToString("N") }),
            ["login.php"] = Login,
            ["get_datafile.php"] = q => LevelUnavailable ? Error("503", "level unavailable") : levelText,
            ["set_user_eula_agree.php"] = SetEulaAgree,
            ["home.php"] = Home,
            ["click.php"] = Click,
            ["get_mailbox.php"] = Mailbox,
            ["get_sent_invitations.php"] = SentInvitations,

            // inbox, notices and events
            ["accept_mail.php"] = AcceptMail,
            ["accept_all_mails.php"] = AcceptAllMails,

            // settings
            ["allow_receiving_tickets.php"] = AllowReceivingTickets,
            ["delete_account.php"] = DeleteAccount,

            // tickets, spin wheel and coupon
            ["spin_wheel.php"] = SpinWheel,
            ["coupon_input.php"] = CouponInput,

            // shops and the item shop
            ["exchange.php"] = Exchange,
            ["buy.php"] = Buy,
            ["select_item.php"] = SelectItem,
            ["try_to_purchase.php"] = TryToPurchase,
            ["refund.php"] = Refund,
            ["verify_purchase.php"] = VerifyPurchase,
            ["buy_commander_coupon.php"] = BuyCommanderCoupon,
            ["buy_instructor.php"] = BuyInstructor,
            ["buy_team_slot.php"] = BuyTeamSlot,

            // upgrades, unlocks and gacha
            ["buy_upgrade.php"] = BuyUpgrade,
            ["complete_upgrade.php"] = CompleteUpgrade,
            ["buy_unlock.php"] = BuyUnlock,
            ["buy_commander.php"] = BuyCommander,
            ["get_stage_clear_reward.php"] = GetStageClearReward,

            // team setup
            ["change_team_member_commander.php"] = ChangeTeamMemberCommander,
            ["select_commander.php"] = SelectCommanderById,
            ["change_team_member_units.php"] = ChangeTeamMemberUnits,
            ["change_team_member_active_team.php"] = ChangeTeamMemberActiveTeam,
            ["delete_team.php"] = DeleteTeam,
            ["sync_team.php"] = SyncTeam,

            // story stage and battle
            ["start_game.php"] = StartGame,
            ["end_game.php"] = EndGame,

            // ads, sharing, push, analytics, cross-promotion and review
            ["receive_reward.php"] = ReceiveReward,
            ["check_crossshock_reward.php"] = CheckCrossShockReward,
            ["send_push.php"] = SendPush,
            ["gs_log.php"] = PlayLog,

            // rankings and schools
            ["get_level_ranking.php"] = LevelRanking,
            ["get_survival_ranking.php"] = SurvivalRanking,
            ["get_run_ranking.php"] = RunRanking,
            ["get_pvp_ranking.php"] = PvpRanking,
            ["get_school_sido_info.php"] = SchoolSido,
            ["get_school_sigungu_info.php"] = SchoolSigungu,
            ["get_school_info.php"] = SchoolInfo,
            ["add_school.php"] = AddSchool,
            ["get_school_local_ranking.php"] = SchoolLocalRanking,
            ["get_school_local_top_ranking.php"] = SchoolGlobalRanking,

            // tutorial

            // survival and run
            ["end_survival_game.php"] = EndSurvivalGame,
            ["end_run_game.php"] = EndRunGame,

            // versus battles and their log
            ["pick_vs_opponent.php"] = PickVsOpponent,
            ["retrieve_vs_opponent.php"] = RetrieveVsOpponent,
            ["end_vs_game.php"] = EndVsGame,
            ["get_vs_battle_log.php"] = VsBattleLog,
            ["get_reward_vs_battle_log.php"] = GetRewardVsBattleLog,
            ["vs_battle_log_clear.php"] = VsBattleLogClear,

            // friends: tickets, invites and help
            ["get_app_friends.php"] = AppFriends,
            ["send_ticket.php"] = SendTicket,
            ["invite.php"] = Invite,
            ["get_help_log.php"] = HelpLog,

        };
    }

    /// <summary>
    /// Creates the player at the first login (a guest's uid is its guest_id), keeps the name and
    /// thumbnail as sent (encrypted), counts the days logged in a row and answers the whole record
    /// with the login's own keys.
    /// </summary>
    string Login(NameValueCollection q)
    {
        string uid = q["uid"];
        if (string.IsNullOrEmpty(uid))
            return Error("400", "no uid");
        long now = Now();
        bool isGuest = q["is_guest"] == "1";
        JsonObject migration = Migrate(uid, isGuest, q["guest_id"] ?? string.Empty, q["migration_mode"] ?? "none");

        if (!players.TryGetValue(uid, out JsonObject record))
        {
            record = NewRecord(now);
            record["user"]["uid"] = uid;
            players[uid] = record;
        }
        JsonObject user = record["user"].AsObject();
        if (q["nick_name"] != null)
            user["nick_name"] = q["nick_name"];
        if (q["thumb_url"] != null)
            user["thumb_url"] = q["thumb_url"];
        user["is_guest"] = isGuest ? "1" : "0";
        KeepPushToken(record, q["token"]);
        if (CountLoginDays(record, now))
            GiveDailyReward(record, now);

        JsonObject answer = Sync(record, now);
        // Only the login of a new day tells the two counters apart: later answers give them equal.
        user["login_contined_last"] = user["login_continued"].DeepClone();
        answer["server"] = settings["server_hash"].DeepClone();
        answer["migration_info"] = migration;
        answer["new_vs_battle_log_cnt"] = record["new_vs_battle_log_cnt"].DeepClone();
        answer["alarms"] = record["alarms"].DeepClone();
        answer["mailbox"] = Localized(record["mailbox"], q["lang"]);
        answer["reviewed_version"] = user["reviewed_version"].DeepClone();
        AddFreeGifts(record, answer, now);
        // An alarm is shown once.
        record["alarms"] = new JsonArray();
        return Json(answer);
    }

    /// <summary>
    /// A social login that carries a guest_id moves that guest's record to the account. normal
    /// succeeds only when the account has no record yet; otherwise it fails with the account's
    /// name as old_name, and the game asks again with discard_guest (the guest's record is
    /// dropped and the account's kept) or preserve_guest (the guest's record replaces the account's).
    /// </summary>
    JsonObject Migrate(string uid, bool isGuest, string guestId, string mode)
    {
        string migrated = "0";
        string oldName = string.Empty;
        if (!isGuest && guestId.Length > 0 && guestId != uid)
        {
            players.TryGetValue(uid, out JsonObject account);
            players.TryGetValue(guestId, out JsonObject guest);
            if (mode == "normal" && account != null)
            {
                oldName = (string)account["user"]["nick_name"];
            }
            else if (mode == "normal" || mode == "preserve_guest")
            {
                if (guest != null)
                {
                    players.Remove(guestId);
                    guest["user"]["uid"] = uid;
                    players[uid] = guest;
                }
                migrated = "1";
            }
            else if (mode == "discard_guest")
            {
                players.Remove(guestId);
                migrated = "1";
            }
        }
        return new JsonObject { ["migrated"] = migrated, ["old_name"] = oldName };
    }

    /// <summary>
    /// login_continued counts the UTC days logged in a row; login_contined_last (the game's
    /// spelling) is its value before this login, so the two differ in the answer to the first login
    /// of a day (and in no other). True on the first login of a day.
    /// </summary>
    static bool CountLoginDays(JsonObject record, long now)
    {
        JsonObject user = record["user"].AsObject();
        JsonObject state = record["state"].AsObject();
        long day = now / Day;
        long last = Int(state["last_login_day"]);
        long continued = Int(user["login_continued"]);
        user["login_contined_last"] = continued.ToString(CultureInfo.InvariantCulture);
        if (last != day)
        {
            continued = last == day - 1 ? continued + 1 : 1;
            user["login_continued"] = continued.ToString(CultureInfo.InvariantCulture);
            state["last_login_day"] = day.ToString(CultureInfo.InvariantCulture);
            return true;
        }
        return false;
    }

    // The inbox as the home screen polls it: the mails still in the record.
    string Mailbox(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        return Json(new JsonObject { ["mail_box"] = Localized(record["mailbox"], q["lang"]) });
    }

    // The invitation counts with the players this one has invited (see Invitations).
    string SentInvitations(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        return Json(new JsonObject { ["invitations"] = Invitations(record, Now()) });
    }

    string Home(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        long now = Now();
        JsonObject answer = Sync(record, now);
        AddLastweekRankings(record, answer, now);
        return Json(answer);
    }

    string SetEulaAgree(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        record["user"]["eula_agree"] = q["agree"] == "1" ? "1" : "0";
        return Json(new JsonObject { ["user"] = User(record, Now()) });
    }

    /// <summary>
    /// Counts the click_code; a click with reward_type (coins, bills or tickets) and reward_value
    /// adds that reward, once per click_id (the free gold bar video and the free supply box only when
    /// their timer is due). A granted free supply box also gets supply_box: the box won first, then
    /// the seed's other boxes.
    /// </summary>
    string Click(NameValueCollection q)
    {
        if (!players.TryGetValue(q["uid"] ?? string.Empty, out JsonObject record))
            return NotLoggedIn(q);
        long now = Now();
        string code = q["click_code"] ?? string.Empty;
        JsonObject clicks = record["state"]["clicks"].AsObject();
        clicks[code] = (Int(clicks[code] ?? "0") + 1).ToString(CultureInfo.InvariantCulture);

        string type = q["reward_type"];
        string clickId = q["click_id"];
        bool hasValue = int.TryParse(q["reward_value"], out int value);
        JsonArray clickIds = record["state"]["click_ids"].AsArray();
        bool granted = type != null && hasValue && !clickIds.Any(id => (string)id == clickId) && FreeGiftDue(record, code, now);
        if (granted)
        {
            if (clickId != null)
                clickIds.Add(clickId);
            AddGift(record, type, value, now);
            StartFreeGiftTimer(record, code, now);
        }

        JsonObject answer = new JsonObject { ["user"] = User(record, now), ["money"] = Money(record, now) };
        AddFreeGifts(record, answer, now);
        if (code == "free_supply_box" && granted)
        {
            JsonArray boxes = settings["supply_box_others"].DeepClone().AsArray();
            boxes.Insert(0, new JsonArray(new JsonObject
            {
                ["pr_id"] = type, ["category"] = "money", ["name"] = RewardName(type), ["pr_thumb"] = "icon_" + type,
                ["item_code"] = type, ["qty"] = value,
            }));
            answer["supply_box"] = boxes;
        }
        return Json(answer);
    }

    static string RewardName(string type)
    {
        return type == "bills" ? "Gold bars" : type == "coins" ? "Coins" : type == "tickets" ? "Tickets" : type;
    }

    static string NotLoggedIn(NameValueCollection q)
    {
        return Error("401", "unknown uid " + q["uid"]);
    }

    /// <summary>
    /// Every part of the record that syncResult applies.
    /// </summary>
    JsonObject Sync(JsonObject record, long now)
    {
        return new JsonObject
        {
            ["user"] = User(record, now),
            ["user_extra"] = record["user_extra"].DeepClone(),
            ["money"] = Money(record, now),
            ["world"] = World(now),
            ["items"] = record["items"].DeepClone(),
            ["inventory_items"] = record["inventory_items"].DeepClone(),
            ["inventories"] = Inventories(record, now),
            ["my_team"] = record["my_team"].DeepClone(),
            ["stage_clear_log"] = record["stage_clear_log"].DeepClone(),
            ["player_prop_prices"] = settings["player_prop_prices"].DeepClone(),
            ["invitations"] = Invitations(record, now),
            ["is_boss"] = record["is_boss"].DeepClone(),
        };
    }

    /// <summary>
    /// The user row with its clocks as seconds from now: next_ticket_after and
    /// next_login_continued_time (the next UTC midnight).
    /// </summary>
    JsonNode User(JsonObject record, long now)
    {
        ChargeTickets(record, now);
        record["user"]["next_login_continued_time"] = ((now / Day + 1) * Day - now).ToString(CultureInfo.InvariantCulture);
        return record["user"].DeepClone();
    }

    /// <summary>
    /// The money row with next_free_coupon_after as seconds from now.
    /// </summary>
    static JsonNode Money(JsonObject record, long now)
    {
        record["money"]["next_free_coupon_after"] = Math.Max(0, Int(record["state"]["free_coupon_at"]) - now).ToString(CultureInfo.InvariantCulture);
        return record["money"].DeepClone();
    }

    /// <summary>
    /// Below ticket_max, a ticket comes every ticket_interval seconds since ticket_charged_at;
    /// tickets above the maximum (rewards) are kept.
    /// </summary>
    void ChargeTickets(JsonObject record, long now)
    {
        JsonObject user = record["user"].AsObject();
        JsonObject state = record["state"].AsObject();
        long max = Int(settings["ticket_max"]);
        long interval = Int(user["ticket_interval"]);
        long tickets = Int(user["tickets"]);
        long chargedAt = Int(state["ticket_charged_at"]);
        if (tickets < max && interval > 0)
        {
            long due = (now - chargedAt) / interval;
            tickets = Math.Min(max, tickets + due);
            chargedAt += due * interval;
        }
        if (tickets >= max)
            chargedAt = now;
        user["tickets"] = tickets.ToString(CultureInfo.InvariantCulture);
        user["next_ticket_after"] = (tickets < max ? interval - (now - chargedAt) : 0).ToString(CultureInfo.InvariantCulture);
        state["ticket_charged_at"] = chargedAt.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// data_ver is the level file's level.ver. The weekly tournament runs from Monday 00:00 UTC
    /// (1970-01-05 was a Monday); round is its number and score_reset_after the seconds to its end.
    /// </summary>
    JsonObject World(long now)
    {
        long sinceFirstMonday = now - 4 * Day;
        return new JsonObject
        {
            ["data_ver"] = levelVer,
            ["current_time"] = now.ToString(CultureInfo.InvariantCulture),
            ["register_restriction_time_after_unregister"] = settings["register_restriction_time_after_unregister"].DeepClone(),
            ["round"] = (sinceFirstMonday / Week + 1).ToString(CultureInfo.InvariantCulture),
            ["score_reset_after"] = (Week - sinceFirstMonday % Week).ToString(CultureInfo.InvariantCulture),
        };
    }

    /// <summary>
    /// A gift of money: coins and gold bars (bills) go to the money row, tickets to the user row,
    /// charged up to now first so that a gift is never lost to the recharge clock. A type the
    /// player has no figure for adds nothing.
    /// </summary>
    void AddGift(JsonObject record, string type, long qty, long now)
    {
        ChargeTickets(record, now);
        JsonObject wallet = type == "tickets" ? record["user"].AsObject() : record["money"].AsObject();
        if (wallet[type] != null)
            wallet[type] = (Int(wallet[type]) + qty).ToString(CultureInfo.InvariantCulture);
    }

    static long Int(JsonNode node)
    {
        return long.Parse(node.ToString(), CultureInfo.InvariantCulture);
    }
}
