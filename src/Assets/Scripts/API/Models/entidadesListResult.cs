/*
 *	Filepath: Assets/Scripts/API/Models/entidadesListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus an entidadesList, which stays null rather than empty when never
/// set.
/// </summary>
[Serializable]
public class entidadesListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public entidadesList entidades { get; set; }
}
