/*
 * Holds a character's data and resolves each visual part by id through AssetsManager: body and
 * call body as CharaVisual values (a body sprite plus eyes and mouth positions), and eyes, mouth,
 * avatar and call eyes and mouth as textures. Every getter returns null without calling the loader
 * when Data is null or the needed id is empty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class CharaVisual {
    public Sprite Body;
    public Vector2 EyesPosition;
    public Vector2 MouthPosition;
}

public class Character {
    public CharacterData Data;

    public CharaVisual GetBodyVisual() {
        if(Data != null && !string.IsNullOrEmpty(Data.BodyId))
            return AssetsManager.LoadPortrait(Data.Name, Data.BodyId);

        return null;
    }

    public Texture2D GetEyesVisual() {
        if (Data != null && !string.IsNullOrEmpty(Data.EyesId))
            return AssetsManager.LoadEyes(Data.Name, Data.EyesId);

        return null;
    }

    public Texture2D GetMouthVisual() {
        if (Data != null && !string.IsNullOrEmpty(Data.MouthId))
            return AssetsManager.LoadMouth(Data.Name, Data.MouthId);

        return null;
    }

    public Texture2D GetAvatar()
    {
        if (Data != null && !string.IsNullOrEmpty(Data.AvaId))
            return AssetsManager.LoadAvatar(Data.Name, Data.AvaId);

        return null;
    }

    /// <summary>
    /// The call variants reuse the same loaders as the normal ones, keyed by character name plus
    /// the Call* ids.
    /// </summary>
    public CharaVisual GetCallVisual()
    {
        if (Data != null && !string.IsNullOrEmpty(Data.CallBody))
            return AssetsManager.LoadPortrait(Data.Name, Data.CallBody);

        return null;
    }

    public Texture2D GetEyesCall()
    {
        if (Data != null && !string.IsNullOrEmpty(Data.CallEyes))
            return AssetsManager.LoadEyes(Data.Name, Data.CallEyes);

        return null;
    }

    public Texture2D GetMouthCall()
    {
        if (Data != null && !string.IsNullOrEmpty(Data.CallMouth))
            return AssetsManager.LoadMouth(Data.Name, Data.CallMouth);

        return null;
    }
}
