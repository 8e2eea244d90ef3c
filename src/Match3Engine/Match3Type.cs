/*
 * The kind of match-3 level being played: the main chain (Default), replayed classic levels,
 * additional quest levels, training, business, event and area levels. Level groups name it in
 * the level balance and scheme XML by these names.
 */
namespace Match3Engine
{
	public enum Match3Type
	{
		Default,
		Classic,
		Additional,
		Training,
		Business,
		Event,
		Area
	}
}
