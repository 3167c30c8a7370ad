/*
 *	Filepath: Assets/Scripts/API/Models/provinciasListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus a provinciasList, which stays null rather than empty when never
/// set.
/// </summary>
[Serializable]
public class provinciasListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public provinciasList provincias { get; set; }
}
