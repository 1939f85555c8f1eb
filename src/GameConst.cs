/*
 * Static keys and paths for the puzzle gallery, its config resource and folder entries, and a
 * border scale; TextConstants holds the gallery display name.
 */
using UnityEngine;

public class GameConst
{
    public static string GALLERY_SAVE_URL = "Save_picture_gallery";
    public static float SCALE_BORDER_PULLZE = 0.7f;
    public static string PATH_CONFIG = "Config/ConfigPullze";
    public static string KEY_APP_NAME = "nameApp";
    public static string KEY_FOLDER = "Folder";
    public static string KEY_FOLDER_URL = "url";
    public static string KEY_FOLDER_NAME = "name";
    public static string SLIP_AVATAR = "#####";
}

public class TextConstants
{
    public static string GALLERY_NAME = "My Puzzle";
}
