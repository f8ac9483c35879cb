/// <summary>
/// Declares two enums: continue or stop after a loop, and eased, linear or custom curve types.
/// </summary>
public enum CPC_EAfterLoop { Continue, Stop }
public enum CPC_ECurveType { EaseInAndOut, Linear, Custom }
