/*
 *	Filepath: Assets/Scripts/API/Models/estadoTransaccionesListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus an estadoTransaccionesList; the list stays null, not empty, when
/// never assigned.
/// </summary>
[Serializable]
public class estadoTransaccionesListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public estadoTransaccionesList estadoTransacciones { get; set; }
}
