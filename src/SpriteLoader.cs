/*
 * Reference-counted cache of sprites fetched by URL or path. LoadSprite counts each request per
 * path, then either raises OnSpriteLoaded at once from the cache or starts one download coroutine
 * per path. UnloadSprite decrements the count and cancels a download nobody still needs. Once the
 * cache holds maxSpriteCount or more, it evicts every sprite whose count reached zero. Each
 * LoadSprite should be matched by one UnloadSprite of the same path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class SpriteLoader : MonoBehaviour
{
    /// <summary>
    /// Starts as an empty delegate, so it can be invoked without a null check.
    /// </summary>
    public Action<string, Sprite> OnSpriteLoaded = delegate { };
    /// <summary>
    /// A soft limit: eviction happens only on unload and frees only unreferenced sprites, so the
    /// cache can grow past it.
    /// </summary>
    public int maxSpriteCount = 10;
    public bool HasPendingRequests { get { return pendingRequests.Count > 0; } }

    private Dictionary<string, Sprite> cachedSprites = new Dictionary<string, Sprite>();
    /// <summary>
    /// Maps a path to its number of outstanding LoadSprite calls; a missing key means zero.
    /// </summary>
    private Dictionary<string, int> usedSprites = new Dictionary<string, int>();
    /// <summary>
    /// A key here means a download for that path is still running.
    /// </summary>
    private Dictionary<string, IEnumerator> pendingRequests = new Dictionary<string, IEnumerator>();

    public virtual void LoadSprite(string filePath)
    {
        if (!String.IsNullOrEmpty(filePath))
        {
            if (cachedSprites.ContainsKey(filePath))
            {
                if (usedSprites.ContainsKey(filePath))
                {
                    usedSprites[filePath] += 1;
                }
                else
                {
                    usedSprites.Add(filePath, 1);
                }

                // Raised synchronously, before LoadSprite returns.
                OnSpriteLoaded(filePath, cachedSprites[filePath]);
            }
            else
            {
                // The count rises, and a download starts unless one is already in flight; the
                // caller is told through OnSpriteLoaded when it finishes.
                if (usedSprites.ContainsKey(filePath))
                {
                    usedSprites[filePath] += 1;
                }
                else
                {
                    usedSprites.Add(filePath, 1);
                }

                if (!pendingRequests.ContainsKey(filePath))
                {
                    IEnumerator loadSpriteFromDiskCoroutine = LoadSpriteFromDisk(filePath);
                    pendingRequests.Add(filePath, loadSpriteFromDiskCoroutine);
                    StartCoroutine(loadSpriteFromDiskCoroutine);
                }
            }
        }
    }

    public void UnloadSprite(string filePath)
    {
        if (!String.IsNullOrEmpty(filePath) && usedSprites.ContainsKey(filePath))
        {
            usedSprites[filePath] -= 1;
            // Example: two images load a path, giving a count of 2. One unload leaves 1 and
            // changes nothing. The second reaches 0, removes the key, stops any pending download
            // and may trigger eviction.
            if (usedSprites[filePath] <= 0)
            {
                if (pendingRequests.ContainsKey(filePath))
                {
                    if (pendingRequests[filePath] != null)
                    {
                        StopCoroutine(pendingRequests[filePath]);
                    }
                    pendingRequests.Remove(filePath);
                }

                usedSprites.Remove(filePath);
                // With maxSpriteCount at 10, eviction runs only when an unload drops a count to
                // zero while 10 or more sprites are cached.
                if (cachedSprites.Count >= maxSpriteCount)
                {
                    ClearCache();
                }
            }
        }
    }

    private void ClearCache()
    {
        // Only sprites without a usedSprites entry are destroyed; referenced ones stay cached.
        List<string> notUsedSprites = cachedSprites.Keys.Except(usedSprites.Keys).ToList();

        foreach (var filePath in notUsedSprites)
        {
            // The texture is destroyed along with the sprite, because each cached sprite was
            // created over its own downloaded texture.
            Destroy(cachedSprites[filePath].texture);
            Destroy(cachedSprites[filePath]);
            cachedSprites.Remove(filePath);
        }
    }

    IEnumerator LoadSpriteFromDisk(string filePath)
    {
        var www = UnityWebRequestTexture.GetTexture(filePath);

        yield return www.Send();

        if (!www.isNetworkError && !www.isHttpError)
        {
            Texture2D tex = DownloadHandlerTexture.GetContent(www);
            // Compressed in low-quality mode to reduce texture memory.
            tex.Compress(false);
            Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
            cachedSprites.Add(filePath, sp);
            OnSpriteLoaded(filePath, sp);
        }
        else
        {
            // On error no event is raised, so images waiting for this path stay subscribed with no
            // sprite.
            Debug.Log(www.error);
        }

        // Removed on both success and error, so a failed path can be requested again.
        pendingRequests.Remove(filePath);
    }
}
