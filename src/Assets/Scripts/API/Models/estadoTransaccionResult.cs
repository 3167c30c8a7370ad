/*
 *	Filepath: Assets/Scripts/API/Models/estadoTransaccionResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus a single estadoTransaccion, which stays null when never set.
/// </summary>
[Serializable]
public class estadoTransaccionResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public estadoTransaccion estadoTransaccion { get; set; }
}
