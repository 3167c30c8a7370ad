/*
 *	Filepath: Assets/Scripts/API/Models/login.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Nests entidad, medico, obraSocial and tipoLogin objects alongside the usuario, password and
/// nombre strings.
/// </summary>
[Serializable]
public class login
{
    /// <summary>
    /// new login(4) yields id 4 with every other member null.
    /// </summary>
    public login(int idLogin) { this.id = idLogin; }
    public login() { }
    public int id { get; set; }
    public string usuario { get; set; }
    public string password { get; set; }
    public string nombre { get; set; }
    public entidad entidad { get; set; }
    public medico medico { get; set; }
    public obraSocial obraSocial { get; set; }
    public tipoLogin tipoLogin { get; set; }
}
