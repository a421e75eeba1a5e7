using UnityEngine;

//Simpler way to make callbacks to a function with parameters
public delegate void Callback();
/// <summary>
/// These generic overloads share the name Callback and differ only in arity, from one to three
/// arguments.
/// </summary>
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);
