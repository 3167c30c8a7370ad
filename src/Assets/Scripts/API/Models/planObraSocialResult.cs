/*
 *	Filepath: Assets/Scripts/API/Models/planObraSocialResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus one planObraSocial, which stays null when never set.
/// </summary>
[Serializable]
public class planObraSocialResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public planObraSocial planObraSocial { get; set; }
}
