/*
 *	Filepath: Assets/Scripts/API/Models/tipoDocumentoResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage plus one tipoDocumento, which stays null when never set.
/// </summary>
[Serializable]
public class tipoDocumentoResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public tipoDocumento tipoDocumento { get; set; }
}
