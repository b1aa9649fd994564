/*
 * Gives each subclass T one shared instance. Instance finds it lazily by searching objects tagged
 * GameController for a T component. Awake registers the first instance and removes later
 * duplicates.
 */
using UnityEngine;
using System.Diagnostics;

//シングルトンにしたいクラスは、「MonoBehavior」の代わりに
//「SingletonMonoBehaviourFast<クラス名>」を継承する。

public abstract class SingletonMonoBehaviourFast<T> : MonoBehaviour	//MonoBehaviourを継承
where T : SingletonMonoBehaviourFast<T>	//TがSingletonMonoBehaviourFastであることを設定
{
	//インスタンス（どこからでもアクセス可）
	protected static T instance;

	//protectedにして、かつ、コンストラクタを空で宣言する。
	//これにより外部からnewされることは防がれる。
	protected SingletonMonoBehaviourFast () {}

	//検索するタグを設定
	protected static readonly string[] findTags = new string[]{ "GameController" };

	//外部アクセス用（getのみ）
	public static T Instance {
		get {
			// The search runs only while the cached value is null. The first matching component
			// wins and is cached; otherwise a warning is logged and null is returned.
			if(instance==null){
                System.Type type = typeof(T);
				//タグよりゲームオブジェクトを探す
				foreach( string tag in findTags ){
					GameObject[] gameObjects = GameObject.FindGameObjectsWithTag(tag);
					//for文を用いて調べる
                    for(int i = 0; i < gameObjects.Length; i++){
						//取得したゲームオブジェクトからコンポーネントの取得
                        instance=(T)gameObjects[i].GetComponent(type);
						if(instance!=null){
							return instance;
						}
					}
				}
				//ゲームオブジェクトが見つからなかった場合警告を出す
                UnityEngine.Debug.LogWarning(string.Format("{0} is not found", type.Name));
			}
            return instance;
		}
	}

	protected virtual void Awake(){
		//継承先で尚もAwakeを使用する場合は、base.Awake()を忘れないように
		//生成されていなければ、ここで生成
		//生成されていれば、重複分を削除
		CheckInstance();
	}
	/// <summary>
	/// Returns true when this object is, or becomes, the registered instance; false means this
	/// duplicate component was destroyed, while its GameObject remains.
	/// </summary>
	protected bool CheckInstance()
	{
		if (instance == null)
		{	//最初のAwake時には、このように新しいインスタンスが作られる。
			instance = (T)this;
			return true;
		}
		else if (Instance == this)
			return true;
		
		//次のAwake時は、すでにインスタンスは作られているので破棄。
		Destroy(this);
		return false;
	}
}
