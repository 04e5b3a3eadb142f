using System.Collections.Generic;
using Utage;
using System;

/// <summary>
/// advで使う数値をうまく管理するクラス
/// ++ADVの列名から数値さがす
/// 外部からはTypeを使って切り替え
/// </summary>
public class ADVParam
{
	public Action Type;
	public object Arg4;
	public object Arg5;
	public object Arg6;

    public AdvEngine AdvEngine { get; private set; }

    public enum Action
	{
		ShowPopup, // Arg4 body, Arg5 title
		MapFoucs, // Arg4 positionX, Arg5 positionY
		MoveMapChara, // Arg4 positionX, Arg5 positionY
		CreateMapObj, // Arg4 objKind, Arg5 positionX, Arg6 positionY
		DeleteMapObj, // Arg4 objKind, Arg5 positionX, Arg6 positionY
		ErrorPopup, // normal command dat instead
		StopSkip, // Arg4 is no arg
		UnlockNextArea, // Arg4 isn no arg
		Hide3DChara, // Arg4 maxu id 
		Show3DChara, // Arg4 is no arg
		StopMapBGM, // Arg4 is no arg
		CameraTeleport, // Arg4 maxu id 
		TextAlignment, // Arg4 alignment
	}

	/// <summary>
	/// CameraTeleport Arg4: A jumps at once, D jumps when the story ends, any other value jumps
	/// behind a fade.
	/// </summary>
	public enum CameraTeleportType
	{
		A_Teleport = 0,
		D_TeleportAtADVOver = 3,
	}

	ADVParam() { }

	static Dictionary<string, int> actionIds;

	AdvCommandSendMessageByName command;
	public static ADVParam ToADVParam(AdvCommandSendMessageByName command, AdvEngine advEngine)
	{
		ADVParam param = new ADVParam();
		param.command = command;
		param.AdvEngine = advEngine;

		switch (command.ParseCellOptional<string>(AdvColumnName.Arg3, "ErrorPopup"))
		{
			case "ShowPopup":
				param.Type = Action.ShowPopup;
				param.Arg4 = command.ParseCellOptional<string>(AdvColumnName.Arg4, null); // body
				param.Arg5 = command.ParseCellOptional<string>(AdvColumnName.Arg5, null); // title
				if (param.Arg4 == null) param.Arg4 = string.Empty;
				if (param.Arg5 == null) param.Arg5 = string.Empty;
				break;
			case "MapFoucs":
				param.Type = Action.MapFoucs;
				param.Arg4 = command.ParseCellOptional<float>(AdvColumnName.Arg4, 0); // pos x
				param.Arg5 = command.ParseCellOptional<float>(AdvColumnName.Arg5, 0); // pos y
                break;
			case "MoveMapChara":
				param.Type = Action.MoveMapChara;
				param.Arg4 = command.ParseCellOptional<float>(AdvColumnName.Arg4, 0); // pos x
				param.Arg5 = command.ParseCellOptional<float>(AdvColumnName.Arg5, 0); // pos y
				break;
			case "CreateMapObj":
				param.Type = Action.CreateMapObj;
				param.Arg4 = command.ParseCellOptional<int>(AdvColumnName.Arg4, 0); // obj id
				param.Arg5 = command.ParseCellOptional<float>(AdvColumnName.Arg5, 0); // pos x
				param.Arg6 = command.ParseCellOptional<float>(AdvColumnName.Arg6, 0); // pos y
				if (param.Arg5.ToString().Trim() == string.Empty)
				{
					param.Arg5 = 0f;
				}
				if (param.Arg6.ToString().Trim() == string.Empty)
				{
					param.Arg6 = 0f;
				}
				break;
			case "DeleteMapObj":
				param.Type = Action.DeleteMapObj;
				param.Arg4 = command.ParseCellOptional<int>(AdvColumnName.Arg4, 0); // obj id
				param.Arg5 = command.ParseCellOptional<float>(AdvColumnName.Arg5, 0); // pos x
				param.Arg6 = command.ParseCellOptional<float>(AdvColumnName.Arg6, 0); // pos y
				if (param.Arg5.ToString().Trim() == string.Empty)
				{
					param.Arg5 = 0f;
				}
				if (param.Arg6.ToString().Trim() == string.Empty)
				{
					param.Arg6 = 0f;
				}
				break;
			case "StopSkip":
				param.Type = Action.StopSkip;
				break;
			case "UnlockNextArea":
				param.Type = Action.UnlockNextArea;
				break;
			case "Hide3DChara":
				param.Arg4 = command.ParseCellOptional<int>(AdvColumnName.Arg4, 0); // max user id
				if (param.Arg4.ToString().Trim() == string.Empty)
				{
					param.Arg4 = 0;
				}
				param.Type = Action.Hide3DChara;
				break;
			case "Show3DChara":
				param.Type = Action.Show3DChara;
				break;
			case "StopMapBGM":
				param.Type = Action.StopMapBGM;
				break;
			case "CameraTeleport":
				param.Type = Action.CameraTeleport;
				param.Arg4 = command.ParseCellOptional<int>(AdvColumnName.Arg4, 0); // max user id
				param.Arg5 = command.ParseCellOptional<float>(AdvColumnName.Arg5, 0); // pos x
				param.Arg6 = command.ParseCellOptional<float>(AdvColumnName.Arg6, 0); // pos y
				if (param.Arg4.ToString().Trim() == string.Empty)
				{
					param.Arg4 = 0;
				}
				if (param.Arg5.ToString().Trim() == string.Empty)
				{
					param.Arg5 = 0f;
				}
				if (param.Arg6.ToString().Trim() == string.Empty)
				{
					param.Arg6 = 0f;
				}
				break;
			case "TextAlignment":
				param.Type = Action.TextAlignment;
				param.Arg4 = command.ParseCellOptional<int>(AdvColumnName.Arg4, 0); // alignment
				if (param.Arg4.ToString().Trim() == string.Empty)
				{
					param.Arg4 = 0;
				}
				break;
			default:
				param.Type = Action.ErrorPopup;
				break;
		}

		return param;
	}

	public void ContinueADV()
	{
		command.IsWait = false;
	}
}
