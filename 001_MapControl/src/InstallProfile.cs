/*
 * Shows a rotating profile card. Each tap on the character, or the end of its scale animation,
 * restarts that animation and shows the next Data entry's name, text and sprite, wrapping back to
 * the first.
 */
using UnityEngine;
using System.Collections.Generic;

public class InstallProfile : MonoBehaviour {

	[SerializeField]
	private TextMesh tmName;// 名前テキスト
	[SerializeField]
	private TextMesh tmText;// セリフテキスト
	[SerializeField]
	private SpriteRenderer catSR;// キャラクターフォト
	[SerializeField]
	private List<Data> datas = new List<Data>();
	private int index;

	private Animator _Animator;

	void Start () {
		if (datas.Count == 0)
			return;

		_Animator = GetComponent<Animator>();

		OnMouseUp();
	}

	void Update () {

	}

	void OnMouseUp(){	// 猫画像をタップしたら呼ばれる

		_Animator.Play("InstallCat_Animation",0,0);
		tmName.text = datas[index].Name;
		// A literal backslash-n in the serialized text becomes a real line break.
		tmText.text = datas[index].Text.Replace("\\n", "\n");
		catSR.sprite = datas[index].CatSprite;

		index++;
		if (index >= datas.Count)
		{
			index =0;
		}
	}

	public void OnAniEnd(){	// 猫画像の拡縮アニメーションが終了したら呼ばれる

		// 画像差し替え処理を呼ぶ
		OnMouseUp();
	}

	[System.Serializable]
	public class Data
	{
		public string Name;
		public string Text;
		public Sprite CatSprite;
	}

}
