/*
 *	Filepath: Assets/Scripts/API/Models/obraSocialResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus one obraSocial, which stays null when never set.
/// </summary>
[Serializable]
public class obraSocialResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public obraSocial obraSocial { get; set; }
}
