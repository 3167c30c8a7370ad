/*
 *	Filepath: Assets/Scripts/API/Models/entidadMedicoResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Error pair plus a single entidadMedico, which stays null when the result was never filled in.
/// </summary>
[Serializable]
public class entidadMedicoResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public entidadMedico entidadMedico { get; set; }
}
