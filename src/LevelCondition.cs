/*
 * Serializable match3 type, type key and level; IsReady is true only when all three equal the
 * values passed in.
 */
using System;

[Serializable]
public class LevelCondition {
    public Match3Engine.Match3Type match3Type;
    public string match3TypeKey;
    public int match3Level;

    public bool IsReady(Match3Engine.Match3Type match3Type, string match3TypeKey, int match3Level) {
        return this.match3Type == match3Type && this.match3TypeKey == match3TypeKey && this.match3Level == match3Level;
    }
}
