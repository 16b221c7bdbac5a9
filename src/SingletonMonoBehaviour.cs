/*
 * Instance caches the first T that FindObjectOfType finds. Once that object is destroyed it
 * compares equal to null, so the next call searches again.
 */
using UnityEngine;

/// <summary>
/// シーン上の唯一のコンポーネントを取得するための基底クラス
/// 最初に見つけたインスタンスを保持し続ける
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
            }
            return instance;
        }
    }
}
