/*
 * Holds the bundled sprite set and the two SpriteLoaders, and maps a song to a sprite by rubric.
 * GetSpriteNumber picks one table by rubric id, wraps the song id around that table's length and
 * returns the entry minus one. The result suits GetSprite, which indexes the array directly.
 * Instance is found lazily in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageManager : MonoBehaviour
{
    private static ImageManager _instance;
    public Sprite[] sprites;
    /// <summary>
    /// ImageURL chooses between iconLoader and imageLoader by its isIcon flag.
    /// </summary>
    public SpriteLoader iconLoader;
    public SpriteLoader imageLoader;
    /// <summary>
    /// Each table lists sprite numbers for one rubric. Positions matter, since songs select entries
    /// by index.
    /// </summary>
    private int[] cartoon = {95, 96, 97, 98, 99, 100};
    private int[] electro = {2, 3, 8, 9, 15, 23, 27, 29, 32, 41, 42, 43, 45, 47, 49, 51, 56, 58, 60, 61, 62, 63, 66, 80};
    private int[] international = {2, 3, 5, 7, 8, 9, 10, 13, 14, 15, 18, 19, 20, 21, 22, 23, 24, 25, 26, 28, 29, 30, 31, 32, 33, 34, 37, 38, 41, 42, 43, 44, 45, 46, 47, 48, 49, 50, 56, 59, 62, 63, 65, 66, 67, 68, 70, 71, 73, 74, 76, 78, 79, 80, 81, 83, 86, 88, 89, 90, 91, 92, 93, 94};
    private int[] jazzBlues = {1, 3, 6, 7, 12, 20, 25, 26, 33, 38, 40, 48, 67, 70, 77, 78, 79, 81, 86, 87, 88, 89, 90};
    private int[] latino = {4, 6, 11, 12, 16, 17, 36, 48, 54, 55, 67, 71, 72, 78, 82, 84, 86, 89, 90};
    private int[] popRock = {2, 5, 7, 10, 13, 14, 19, 21, 24, 26, 28, 29, 30, 34, 37, 38, 42, 45, 46, 47, 48, 49, 50, 59, 66, 67, 68, 73, 74, 76, 78, 79, 86, 88, 89, 90, 91, 92, 93, 94};
    private int[] rapRnb = {2, 19, 33, 44, 45, 50, 52, 53, 57, 67, 69, 74, 85, 88, 90, 91};
    private int[] reggae = {2, 6, 12, 45, 55, 67, 72, 78, 82, 83, 84, 86};
    private int[] rock = {2, 10, 19, 21, 22, 25, 33, 35, 38, 45, 46, 65, 67, 73, 74, 78, 86, 88, 93};
    private int[] varietesFrancaises = {1, 2, 5, 6, 7, 10, 12, 18, 19, 20, 21, 22, 25, 28, 30, 33, 34, 35, 37, 38, 39, 40, 42, 45, 48, 64, 65, 67, 68, 70, 73, 74, 76, 77, 78, 79, 81, 83, 86, 87, 88, 89, 91, 92, 93, 94};

    public static ImageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ImageManager>();
            }

            return _instance;
        }
    }

    public static Sprite GetSprite(int spriteNumber)
    {
        // There is no range check, so a number outside the sprites array throws.
        return Instance.sprites[spriteNumber];
    }

    /// <summary>
    /// Example: rubId 66271 selects reggae, which has 12 entries. songId 30 gives 30 % 12 = 6,
    /// reggae[6] is 72, and 71 is returned. A negative songId gives a negative remainder in C# and
    /// the lookup throws.
    /// </summary>
    public static int GetSpriteNumber(int rubId, int songId)
    {
        int[] rubricSongs;
        switch (rubId)
        {
            case 66069:
                rubricSongs = Instance.popRock;
                break;
            case 66079:
                rubricSongs = Instance.electro;
                break;
            case 66063:
                rubricSongs = Instance.varietesFrancaises;
                break;
            case 66249:
                rubricSongs = Instance.rapRnb;
                break;
            case 66065:
                rubricSongs = Instance.latino;
                break;
            case 66075:
                rubricSongs = Instance.rock;
                break;
            case 66271:
                rubricSongs = Instance.reggae;
                break;
            case 66279:
                rubricSongs = Instance.jazzBlues;
                break;
            case 66071:
                rubricSongs = Instance.cartoon;
                break;
            // Any rubric id not listed falls back to the international table.
            default:
                rubricSongs = Instance.international;
                break;
        }
        return rubricSongs[songId % rubricSongs.Length] - 1;
    }
}
