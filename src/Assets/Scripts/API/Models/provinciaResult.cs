/*
 *	Filepath: Assets/Scripts/API/Models/provinciaResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus one provincia, which stays null when never set.
/// </summary>
[Serializable]
public class provinciaResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public provincia provincia { get; set; }
}
