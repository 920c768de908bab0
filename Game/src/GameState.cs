/*
 * Each enumeration begins with None, so default fields and zero-initialised values read as None.
 */
using UnityEngine;

public enum GameState{None,Menu,Ready,Play,Pause}
public enum GameType{None,OneWay,TwoWay}
public enum BrickState{None,Release,Hold,Slide}
public enum GameMode{None,OneWay,TwoWay,ReverseOneWay,ReverseTwoWay,BlackAndWhite,Hardcore}
public enum GameDirection { None, Normal, Reverse }
