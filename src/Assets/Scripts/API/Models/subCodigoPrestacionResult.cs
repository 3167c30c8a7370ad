/*
 *	Filepath: Assets/Scripts/API/Models/subCodigoPrestacionResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus one subCodigoPrestacion, which stays null when the result was
/// never filled in.
/// </summary>
[Serializable]
public class subCodigoPrestacionResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public subCodigoPrestacion subCodigoPrestacion { get; set; }
}
