/*
 *	Filepath: Assets/Scripts/API/Models/afiliadosListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Pairs ErrorCode and ErrorMessage with an afiliadosList; afiliados stays null, not an empty list,
/// if never set.
/// </summary>
[Serializable]
public class afiliadosListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public afiliadosList afiliados { get; set; }
}
