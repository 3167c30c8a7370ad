/*
 *	Filepath: Assets/Scripts/API/Models/prestacionResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus one prestacion, which stays null when never set.
/// </summary>
[Serializable]
public class prestacionResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public prestacion prestacion { get; set; }
}
