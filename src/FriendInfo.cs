/*
 * Holds one player's profile: id, name, email, photo, star count, unlocked progress, ranking and
 * level records, with "Guest" as the default identity. Assigning the photo texture calls the
 * PhotTextureUpdated callback when one is attached.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendInfo
{
    private Texture _photo_texture;
    public int earned_stars = 0;
    public bool isMe = false;
    public bool isSentHeart = false;
    public delegate void PhotoTextureUpdateDelegate(Texture photoTexture);
    public PhotoTextureUpdateDelegate PhotTextureUpdated;
    public string user_id = "Guest";
    public string user_first_name = "Guest";
    public string user_last_name = string.Empty;
    public string user_email = string.Empty;
    public string user_photo_url = string.Empty;
    public int unlocked_max_levelpack = 1;
    public int unlocked_max_level = 1;
    public int ranking = -1;

    public List<LevelPlayRecord> records = new List<LevelPlayRecord>();

    public Texture user_photo_texture
    {
        get { return _photo_texture; }
        set
        {
            // The texture is stored before the callback runs, so a listener that reads
            // user_photo_texture sees the new value.
            _photo_texture = value;
            if (PhotTextureUpdated != null)
                PhotTextureUpdated(_photo_texture);
        }
    }

    public string UserName
    {
        get
        {
            // The space is always inserted, so the default names give "Guest " with a trailing
            // space.
            return this.user_first_name + " " + this.user_last_name;
        }
    }
}
