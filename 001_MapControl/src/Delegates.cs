using System;

/// <summary>
/// Callbacks shared by windows, timers and requests.
/// </summary>
public delegate void NoParameterDel();
public delegate void BoolParameterDel(bool b);
/// <summary>
/// t is a progress from 0 to 1 (AutoTimer.AddUpdate, Countdown).
/// </summary>
public delegate void FloatParameterDel(float t);
/// <summary>
/// Returning true ends the repeating call.
/// </summary>
public delegate bool ReturnBoolDel();
public delegate void StringParameterDel(string s);
public delegate void ParameterDel<T>(T value);
public delegate void ParametersDel<T1, T2>(T1 a, T2 b);
