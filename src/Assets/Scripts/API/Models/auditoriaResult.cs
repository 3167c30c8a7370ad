/*
 *	Filepath: Assets/Scripts/API/Models/auditoriaResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus an auditoriasList exposed under the name items; it stays null
/// when never set.
/// </summary>
[Serializable]
public class auditoriaResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public auditoriasList items { get; set; }
}
