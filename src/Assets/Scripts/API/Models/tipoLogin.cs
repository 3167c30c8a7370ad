/*
 *	Filepath: Assets/Scripts/API/Models/tipoLogin.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Holds an isSupervisor bool, which authenticationResult also carries as a flat member; it is
/// false when never set.
/// </summary>
[Serializable]
public class tipoLogin
{
    public int id { get; set; }
    public string descripcionTipoLogin { get; set; }
    public bool isSupervisor { get; set; }
}
