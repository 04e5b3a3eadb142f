// Stand-in for the game server's records: what the server keeps for each player (kept in a file by Game).
using System;
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>A reward or a price: obj_kind 100 heart, 101 heart request, 110 star, 120 coin, 200 cat,
    /// 210 item (or a VIP ticket in a purchase), 240 collection.</summary>
    public sealed class Obj
    {
        public int obj_kind, obj_id, obj_value;

        public Obj() { }

        public Obj(int kind, int id, int value)
        {
            obj_kind = kind;
            obj_id = id;
            obj_value = value;
        }
    }

    public sealed class PlayerState
    {
        public string user_id, crypted_user_id, user_name = string.Empty;
        public int sex, name_type, canbatch_id;
        public int heart, free_coin, paid_coin, star;
        public DateTime created, heart_date;
        public DateTime? vip_limit;
        /// <summary>Linked SNS: type (1 Facebook, 2 Twitter) to person id.</summary>
        public Dictionary<int, string> sns = new Dictionary<int, string>();
        public string account, passwd;
        public List<int> tutorials = new List<int>();
        /// <summary>The current main task (0 once every main task is started) and the cat tasks done.</summary>
        public int main_task;
        public List<int> tasks_done = new List<int>();
        /// <summary>The stage open in each category (1 main, 2 sudden) and the high score of each stage.</summary>
        public Dictionary<int, int> stages = new Dictionary<int, int>();
        public Dictionary<int, int> high_scores = new Dictionary<int, int>();
        public List<int> stories_done = new List<int>();
        public List<Cat> cats = new List<Cat>();
        public Dictionary<int, int> items = new Dictionary<int, int>();
        public List<int> collections = new List<int>();
        public List<Present> presents = new List<Present>();
        public int present_seq;
        public List<Friend> friends = new List<Friend>();
        public List<Mail> mails = new List<Mail>();
        public Dictionary<int, EventProgress> events = new Dictionary<int, EventProgress>();
        /// <summary>Reward pop-ups (event point rewards) not yet shown, and login bonuses not yet handed out.</summary>
        public List<Popup> popups = new List<Popup>();
        public List<Bonus> bonuses = new List<Bonus>();
        public DateTime bonus_day, ad_day;
        public int ad_count;
        public Dictionary<int, int> vip_tickets = new Dictionary<int, int>();
        /// <summary>Coin packs bought (pack id to count) and the store orders already granted.</summary>
        public Dictionary<int, int> packs_bought = new Dictionary<int, int>();
        public List<string> orders = new List<string>();
        public int payment_seq;
        public Session puzzle;
    }

    public sealed class Cat
    {
        public int id, level = 1, exp;
        public string name;
        /// <summary>On an adventure until release_end; then out of sight until appear_end.</summary>
        public DateTime? release_end, appear_end;
        /// <summary>What the cat brings back from its adventure (null once handed over).</summary>
        public Obj found;
    }

    public sealed class Present
    {
        public int id, kind, from_user_id, status;
        public Obj obj;
        public string title, comment;
        public DateTime insert_date, update_date;
    }

    public sealed class Friend
    {
        public int friend_id, friend_canbatch_id;
        public string friend_name;
        public DateTime present_day, request_day;
    }

    public sealed class Mail
    {
        public int from_user_id;
        public string from_user_name, message;
        public DateTime create_day, receive_day;
        public bool read, done_send;
    }

    public sealed class EventProgress
    {
        public int points, rewards_given;
        public List<int> cleared = new List<int>();
        public bool unlocked, viewed, ranking_given, clear;
    }

    public sealed class Popup
    {
        public string title, comment;
        public List<Obj> reward_list = new List<Obj>();
    }

    public sealed class Bonus
    {
        public int bonus_type, picks;
        public DateTime day;
    }

    /// <summary>The puzzle being played (between puzzle_start and puzzle_finish).</summary>
    public sealed class Session
    {
        public int category, event_id, stage_id, continue_count;
    }
}
