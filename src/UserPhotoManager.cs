/*
 * Places a user's photo sprite at a world position, shows or hides it, and can glide it to a new
 * position over a set time. LoadUserPhoto subscribes to the given FriendInfo's texture event, so
 * later texture updates rebuild the sprite, and OnDestroy removes that subscription.
 */
using System.Collections.Generic;
using UnityEngine;

public class UserPhotoManager : MonoBehaviour 
{
    public Texture2D photo;
    public SpriteRenderer user_photo;
    private FriendInfo LinkedFriendInfo; 
    private float speed = 1f;

    void Start () 
	{
	
	}

    void Update () {
	
	}

    void OnDestroy()
    {
        if(LinkedFriendInfo != null)
        {
            LinkedFriendInfo.PhotTextureUpdated -= UserPhotoUpdated;
        }
    }

    void UserPhotoUpdated(Texture userPhotoTexture)
    {
        // This local shadows the public photo field, which stays unchanged.
        Texture2D photo = userPhotoTexture as Texture2D;
        if(photo == null)
        {
            photo =  Resources.Load("Images/LevelPack/UserPhoto") as Texture2D;
        }
        Rect rectPhoto = new Rect(0,0,photo.width, photo.height);
        // Sprite pivots are normalized, so 0.5 centers a texture of any size on the marker.
        Vector2 pivotPhoto = new Vector2(0.5f, 0.5f);
        Sprite sprite = Sprite.Create(photo, rectPhoto, pivotPhoto);
        user_photo.sprite = sprite;
    }

    public void LoadUserPhoto(Vector3 pos, FriendInfo userInfo, bool isShow = true)
    {
        LinkedFriendInfo = userInfo;
        LinkedFriendInfo.PhotTextureUpdated += UserPhotoUpdated;
        transform.position = pos;
        if (isShow)
        {
            transform.gameObject.SetActive(true);
        }
        else
            transform.gameObject.SetActive(false);
    }

    public void UpdateUserPos(Vector3 pos, bool isShow = true)
    {
        transform.position = pos;
        if (isShow)
        {
            transform.gameObject.SetActive(true);
        }
        else
            transform.gameObject.SetActive(false);
    }

    public void MovePhoto(Vector3 toPos, float time)
    {
        StartCoroutine(MovePhotoRoutine(toPos, time));
    }

    private System.Collections.IEnumerator MovePhotoRoutine(Vector3 toPos, float time)
    {
        var fromPos = transform.position;
        var length = Vector3.Distance(fromPos, toPos);
        var startTime = Time.time;
        // Speed is distance over duration, so moving 4 units in 2 seconds gives 2 units per second
        // and the fraction reaches 1 as time runs out.
        speed = length / time;
        while (Time.time - startTime <= time)
        {
            var distCovered = (Time.time - startTime) * speed;
            // A zero-length move would divide by zero, so it counts as already finished.
            var fracJourney = length > 0f ? distCovered / length : 1f;
            transform.position = Vector3.Lerp(fromPos, toPos, fracJourney);
            yield return null;
        }
        // The last frame inside the loop can stop short of the target, so the position is set
        // exactly and the photo shown.
        UpdateUserPos(toPos, true);
        yield return null;
    }
}
