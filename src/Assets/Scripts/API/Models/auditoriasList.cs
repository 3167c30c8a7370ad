/*
 *	Filepath: Assets/Scripts/API/Models/auditoriasList.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;
using System.Collections.Generic;


/// <summary>
/// Deserialization target for a bare JSON array of auditoriaItem objects.
/// </summary>
[Serializable]
public class auditoriasList: List<auditoriaItem> {}
