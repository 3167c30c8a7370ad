/*
 *	Filepath: Assets/Scripts/API/Models/medicoResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus one medico, which stays null when never set.
/// </summary>
[Serializable]
public class medicoResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public medico medico { get; set; }
}
