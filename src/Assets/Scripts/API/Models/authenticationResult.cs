/*
 *	Filepath: Assets/Scripts/API/Models/authenticationResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Carries the error pair and login data as flat values; idEntidad and idMedico stay 0 and
/// isSupervisor false when never set.
/// </summary>
[Serializable]
public class authenticationResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public string nombre { get; set; }
    public int idLogin { get; set; }
    public int idEntidad { get; set; }
    public int idMedico { get; set; }
    public bool isSupervisor { get; set; }
}
