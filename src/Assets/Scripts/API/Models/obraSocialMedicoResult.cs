/*
 *	Filepath: Assets/Scripts/API/Models/obraSocialMedicoResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus a single obraSocialMedico, which stays null when never set.
/// </summary>
[Serializable]
public class obraSocialMedicoResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public obraSocialMedico obraSocialMedico { get; set; }
}
