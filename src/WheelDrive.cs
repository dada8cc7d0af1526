/*
 * Declares four identical choices: Front, Back or All.
 */
using UnityEngine;

public enum JWheelDrive { Front,Back,All }

public enum JWheelDrive1 { Front,Back,All }

public enum JWheelDrive2 { Front,Back,All }

public enum JWheelDrive3 { Front,Back,All }
