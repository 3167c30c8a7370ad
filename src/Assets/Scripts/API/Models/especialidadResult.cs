/*
 *	Filepath: Assets/Scripts/API/Models/especialidadResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus one especialidad, which stays null when never set.
/// </summary>
[Serializable]
public class especialidadResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public especialidad especialidad { get; set; }
}
