/*
 *	Filepath: Assets/Scripts/API/Models/medicosListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus a medicosList, which stays null rather than empty when never
/// set.
/// </summary>
[Serializable]
public class medicosListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public medicosList medicos { get; set; }
}
