/// <summary>
/// A story's map command, raised by ADVManager while the story waits on it.
/// </summary>
public delegate void OnADVCall(ADVParam para);
/// <summary>
/// The story has ended.
/// </summary>
public delegate void OnADVOver(ADVOverParam para);
