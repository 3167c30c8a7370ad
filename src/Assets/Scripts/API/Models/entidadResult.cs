/*
 *	Filepath: Assets/Scripts/API/Models/entidadResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus one entidad, which stays null if never set.
/// </summary>
[Serializable]
public class entidadResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public entidad entidad { get; set; }
}
