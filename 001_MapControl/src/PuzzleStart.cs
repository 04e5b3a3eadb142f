/*
 * Holds the data for starting a puzzle stage: a stage record, the character's id, level and exp, a
 * target score, and a continue record. The continue record holds a list of Obj entries (kind, id,
 * value) plus recovery turn and time values. The nested classes are settable property bags with no
 * logic, so any property left unset keeps its default of 0 or null.
 */
using System.Collections.Generic;

public class PuzzleStart : ServerData
{
	public PuzzleStart ()
	{
	}

	public Stage stage {
		get;
		set;
	}
	public ContinueObject continue_object {
		get;
		set;
	}
	public Chara chara {
		get;
		set;
	}
	public int target_score {
		get;
		set;
	}

	public class Stage
	{
		public Stage ()
		{
		}
		public int category {
			get;
			set;
		}
		public int event_id {
			get;
			set;
		}
		public int stage_id {
			get;
			set;
		}
		public string quest_name {
			get;
			set;
		}
		public int difficulty {
			get;
			set;
		}
		public string continue_id {
			get;
			set;
		}
		public int story_id {
			get;
			set;
		}
		public int first_reward_free_credit {
			get;
			set;
		}

		public int reward_coin {
			get;
			set; 
		}
	}

	public class Chara
	{
		public Chara ()
		{
		}
		public int id {
			get;
			set;
		}
		public int level {
			get;
			set;
		}
		public int exp {
			get;
			set;
		}
	}


	public class Obj
	{
		public Obj ()
		{
		}

		public int obj_kind {
			get;
			set;
		}

		public int obj_id {
			get;
			set;
		}

		public int obj_value {
			get;
			set;
		}
	}

	public class ContinueObject
	{
		public ContinueObject ()
		{
		}
		public int id {
			get;
			set;
		}
		/// <summary>
		/// Stays null until assigned, so code reading it must handle a missing list.
		/// </summary>
		public List<Obj> obj {
			get;
			set;
		}
		public int recovery_turn_value {
			get;
			set;
		}
		public int recovery_time_value {
			get;
			set;
		}
	}


}
