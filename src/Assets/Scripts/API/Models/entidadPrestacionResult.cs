/*
 *	Filepath: Assets/Scripts/API/Models/entidadPrestacionResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Error pair plus a single entidadPrestacion; the payload stays null whenever it was never
/// assigned.
/// </summary>
[Serializable]
public class entidadPrestacionResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public entidadPrestacion entidadPrestacion { get; set; }
}
