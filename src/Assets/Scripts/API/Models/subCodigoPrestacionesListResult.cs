/*
 *	Filepath: Assets/Scripts/API/Models/subCodigoPrestacionesListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus a subCodigoPrestacionesList; the list stays null rather than
/// empty when never assigned.
/// </summary>
[Serializable]
public class subCodigoPrestacionesListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public subCodigoPrestacionesList subCodigoPrestaciones { get; set; }
}
