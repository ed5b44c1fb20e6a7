/*
 * Runs a shop screen where the player cycles through player-machine prefabs, buys locked machines
 * with money, and raises each machine's speed and turn levels. productIndex picks the machine, and
 * InstantiateObject rebuilds the display: it destroys the old model and sold-out covers, spawns
 * the new model, shows either the buy panel or the level panel, then runs CheckSoldOut. Input
 * comes from UI button callbacks or from HitInvoke, which matches collider names; the component
 * adds itself to VRController.Instance.UpProcesses in OnEnable and removes itself in OnDisable.
 * Each purchase edits lists in AppData.Instance.SaveData, calls PlayerPrefs.Save and redraws
 * through InstantiateObject.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Util;
using Util.Sounds;
using Util.UI.Texts;

public class ShopController : MonoBehaviour, IButtonInvokable
{
	const int maxLevel = 10;
	/// <summary>
	/// Digit count passed to CustomText.RichBlankFill when the speed and turn upgrade costs are
	/// formatted.
	/// </summary>
	const int maxDigit = 6;

	/// <summary>
	/// productIndex indexes this array and also PlayerModelRelease, SpeedLevel, TurnLevel,
	/// NewModelInfo, MachineAbility, LevelDatas and MachineInfoDatas, so each of those needs at
	/// least Products.Length entries.
	/// </summary>
	public GameObject[] Products;
	public Transform ObjectParent;
	public GameObject SoldOutImage;
	public Button BuyButton;
	public GameObject ErrorObject;
	public Canvas ShopCanvas;
	public GameObject BuyPanel;
	public GameObject LevelPanel;
	public Text SpeedText;
	public Text TurnText;
	public Text SpeedCostText;
	public Text TurnCostText;
	public Button SpeedUpButton;
	public Button TurnUpButton;
	public Text PriceText;
	public RectTransform[] MoneyImage;
	public Text[] CorrectionTexts;
	public RectTransform[] CorrectiomCollider;
	public Transform Parent;

	/// <summary>
	/// Stays within 0..Products.Length-1 and wraps at both ends; Start seeds it from the saved
	/// PlayerModel.
	/// </summary>
	private int productIndex;
	/// <summary>
	/// Each InstantiateObject call destroys these three spawned objects before it creates new ones,
	/// so at most one model and one cover per button exist.
	/// </summary>
	private GameObject instanceObject;
	private GameObject instanceSpeedSoldOutImage;
	private GameObject instanceTurnSoldOutImage;

	//価格
	private int cost;

	//SoldOutの判定
	private bool isCheck = true;
	private bool isSoldOut = true;

	/// <summary>
	/// 役割番号の列挙
	/// </summary>
	enum Arrow
	{
		/// <summary>
		/// The values 0 and 1 are the ints that UI buttons pass to OnClickArrows.
		/// </summary>
		Left,
		Right,
	}

	//-----商品数カウント用変数------
	int productNum;
	//------------------------------

	// Use this for initialization
	void Start()
	{
		//　MenuInfoのボタンをアクティブにする
		MenuInfo.Instance.IsButtonActive = true;

		// 所持プレイヤー機の最大の値をインデックスに格納する
		productIndex = AppData.Instance.SaveData.PlayerModel;

		// VRモードによるキャンバスの変更
		if( AppData.Instance.SaveData.IsVR )
		{
			// In VR the canvas is placed in world space and the model is scaled by a fixed 1.25.
			ShopCanvas.renderMode = RenderMode.WorldSpace;
			ObjectParent.localScale *= 1.25f;
		}
		else
		{
			// Otherwise the model and every money image are scaled by MenuInfo's CorrectionWidth.
			ShopCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			ObjectParent.localScale *= MenuInfo.Instance.CorrectionWidth;
			for( int i = 0; i < MoneyImage.Length; i++ )
			{
				// sizeDelta is a Vector2 value, so it is read, scaled and assigned back; changing
				// a copy alone would not resize the image.
				Vector2 sizeData = MoneyImage[i].sizeDelta;
				sizeData *= new Vector2( MenuInfo.Instance.CorrectionWidth, MenuInfo.Instance.CorrectionWidth );
				MoneyImage[i].sizeDelta = sizeData;
			}
		}

		MenuInfo.Instance.CorrectionText( CorrectionTexts );
		// プレイヤー機のモデルを作成する
		InstantiateObject();

		// ボタンの当たり判定の補正
		MenuInfo.Instance.CorrectionBoxCollider2dSize( CorrectiomCollider );

	}

	// 売り切れの判定
	private void CheckSoldOut()
	{

		// Runs only while the saved IsSoldOut flag is false, so once the flag is set it is never
		// recomputed.
		if( AppData.Instance.SaveData.IsSoldOut == false )
		{
			productNum = 0;
			isCheck = true;
			isSoldOut = true;

			// A machine counts as maxed when its level equals the row count of its LevelDatas
			// entry; with 5 rows, SpeedLevel 5 matches. productNum is reset before each loop
			// because it indexes LevelDatas alongside the foreach.
			foreach( int level in AppData.Instance.SaveData.SpeedLevel )
			{
				if( level != AppData.Instance.LevelDatas[productNum].Count )
				{
					isCheck = false;
					isSoldOut = false;
					break;
				}

				productNum++;
			}

			// The turn levels are checked only when every speed level matched; IsSoldOut is set
			// only when both loops finish with no mismatch.
			if( isCheck == true )
			{
				productNum = 0;
				foreach( int level in AppData.Instance.SaveData.TurnLevel )
				{
					if( level != AppData.Instance.LevelDatas[productNum].Count )
					{
						isSoldOut = false;
						break;
					}

					productNum++;
				}

				if( isSoldOut == true )
				{
					AppData.Instance.SaveData.IsSoldOut = true;
				}

			}

		}
	}

	public void OnEnable()
	{
		VRController.Instance.UpProcesses.Add( this );
	}

	public void OnDisable()
	{
		// Removal is skipped when no VRController instance exists at disable time.
		if( VRController.Instance != null )
		{
			VRController.Instance.UpProcesses.Remove( this );
		}
	}


	/// <summary>
	/// Plays the choice sound for any index, but only 0 (Left) and 1 (Right) change the machine.
	/// </summary>
	public void OnClickArrows( int index )
	{
		SoundManager.Instance.PlaySE( SE.CHOICE );

		switch( index )
		{
			//Left
			case ( int )Arrow.Left:
				// Wraps around; with 4 products, Left at 0 moves to 3 and Right at 3 moves to 0.
				if( productIndex <= 0 )
				{
					productIndex = Products.Length - 1;
				}
				else
				{
					productIndex--;
				}

				InstantiateObject();
				break;

			//Right
			case ( int )Arrow.Right:
				if( productIndex >= Products.Length - 1 )
				{
					productIndex = 0;
				}
				else
				{
					productIndex++;
				}

				InstantiateObject();
				break;
		}
	}

	//生成
	private void InstantiateObject()
	{
		//現在表示しているオブジェクトを破棄する
		if( instanceObject != null )
		{
			Destroy( instanceObject );
		}
		if( instanceSpeedSoldOutImage != null )
		{
			Destroy( instanceSpeedSoldOutImage );
		}
		if( instanceTurnSoldOutImage != null )
		{
			Destroy( instanceTurnSoldOutImage );
		}

		//プレイヤー機のオブジェクト作成
		instanceObject = Instantiate( Products[ productIndex ], ObjectParent );

		//購入済みor購入後か
		if( AppData.Instance.SaveData.PlayerModelRelease[ productIndex ] )
		{
			// A released machine shows the level panel; a locked one shows the buy panel with its
			// price.
			BuyPanel.SetActive( false );
			LevelPanel.SetActive( true );

			// スピードレベルの最大値を超えていないかを判定する
			if( AppData.Instance.SaveData.SpeedLevel[ productIndex ] < AppData.Instance.LevelDatas[ productIndex ][ AppData.Instance.LevelDatas[ productIndex ].Count - 1 ].level )
			{
				// スピードレベルをUIに表示する
				SpeedText.text = "Lv." + AppData.Instance.SaveData.SpeedLevel[ productIndex ];
				// そのレベルが何円かを表示する
				SpeedUpButton.interactable = true;
				// Levels are 1-based, so the row index is level minus 1; at SpeedLevel 3 the
				// button shows row 2's Cost, the price of the next upgrade. The level must be at
				// least 1 for this lookup.
				SpeedCostText.text = CustomText.RichBlankFill( AppData.Instance.LevelDatas[ productIndex ][ AppData.Instance.SaveData.SpeedLevel[ productIndex ] - 1 ].Cost, maxDigit );

			}
			else
			{
				// 最大値に到達しているのでレベルが上がらないことを表示する
				SpeedText.text = "Lv.Max";
				SpeedUpButton.interactable = false;
				SpeedCostText.text = "     -";
				// 売り切れカバーを生成する
				instanceSpeedSoldOutImage = Instantiate( SoldOutImage, SpeedUpButton.transform.position, SoldOutImage.transform.rotation, Parent );
				instanceSpeedSoldOutImage.transform.localScale = new Vector3( MenuInfo.Instance.CorrectionWidth, MenuInfo.Instance.CorrectionWidth, MenuInfo.Instance.CorrectionWidth );

			}

			// ターンレベルの最大値を超えていないかを判定する
			if( AppData.Instance.SaveData.TurnLevel[ productIndex ] < AppData.Instance.LevelDatas[ productIndex ][ AppData.Instance.LevelDatas[ productIndex ].Count - 1 ].level )
			{
				// ターンレベルをUIに表示する
				TurnText.text = "Lv." + AppData.Instance.SaveData.TurnLevel[ productIndex ];
				// そのレベルが何円かを表示する
				TurnUpButton.interactable = true;
				TurnCostText.text = CustomText.RichBlankFill( AppData.Instance.LevelDatas[ productIndex ][ AppData.Instance.SaveData.TurnLevel[ productIndex ] - 1 ].Cost, maxDigit );

			}
			else
			{
				// 最大値に到達しているのでレベルが上がらないことを表示する
				TurnText.text = "Lv.Max";
				TurnUpButton.interactable = false;
				TurnCostText.text = "     -";
				// 売り切れカバーを生成する
				instanceTurnSoldOutImage = Instantiate( SoldOutImage, TurnUpButton.transform.position, SoldOutImage.transform.rotation, Parent );
				instanceTurnSoldOutImage.transform.localScale = new Vector3( MenuInfo.Instance.CorrectionWidth, MenuInfo.Instance.CorrectionWidth, MenuInfo.Instance.CorrectionWidth );
			}


		}
		else
		{
			BuyPanel.SetActive( true );
			LevelPanel.SetActive( false );
			// Cached in a field for OnClickBuy, which depends on this method having run for the
			// current productIndex; every index change calls it.
			cost = AppData.Instance.MachineInfoDatas[ productIndex ].MoneyCost;
			PriceText.text = string.Format( "Price:{0}", cost );
		}

		//売り切れの判定
		CheckSoldOut();
	}

	//購入
	public void OnClickBuy()
	{
		//モデルが購入済みかどうか
		if( !AppData.Instance.SaveData.PlayerModelRelease[ productIndex ] )
		{
			//購入に必要な金額以上あるか
			if( AppData.Instance.SaveData.Money >= cost )
			{
				// The release list is edited and then assigned back to the SaveData property, the
				// same read-modify-write pattern this class uses for each save list.
				List<bool> releaseData = AppData.Instance.SaveData.PlayerModelRelease;

				//情報を更新
				releaseData[ productIndex ] = true;

				//更新
				AppData.Instance.SaveData.PlayerModelRelease = releaseData;
				//金額を減らす
				AppData.Instance.SaveData.Money -= cost;

				//NewModel機能
				List<bool> newModelInfo = AppData.Instance.SaveData.NewModelInfo;
				// Flags the machine just bought in NewModelInfo.
				newModelInfo[productIndex] = true;
				AppData.Instance.SaveData.NewModelInfo = newModelInfo;

				//保存
				PlayerPrefs.Save();
				// Refreshes MenuInfo's text after the money changes, then MenuInfo's release data
				// and its data for this machine are updated.
				MenuInfo.Instance.UpdataText();

				//Playerの情報を更新
				MenuInfo.Instance.SetReleaseData();
				MenuInfo.Instance.DataSet(productIndex);

				//現状のデータを更新
				InstantiateObject();

				//購入音
				SoundManager.Instance.PlaySE( SE.BUY_SE );
			}
			else
			{
				//購入出来ないと通知
				ErrorObject.SetActive( true );
				// The model is hidden while the error panel is shown; the ErrorOffButton branch in
				// HitInvoke reverses both steps.
				ObjectParent.gameObject.SetActive( false );
			}
		}
		else
		{
			//エラー処理	
			BuyButton.enabled = false;
		}
	}

	/// <summary>
	/// Does nothing at max level. The cost comes from row SpeedLevel-1 before the increment, and
	/// Speed from row SpeedLevel-1 after it; at level 2 the player pays row 1's Cost, reaches level
	/// 3 and gets row 2's Speed.
	/// </summary>
	public void OnClickSpeedLevel()
	{
		// スピードレベルが最大ではないか
		if( AppData.Instance.SaveData.SpeedLevel[ productIndex ] < AppData.Instance.LevelDatas[ productIndex ][ AppData.Instance.LevelDatas[ productIndex ].Count - 1 ].level )
		{
			// 上げるのに必要なお金を持っているかを判定する
			if( AppData.Instance.LevelDatas[ productIndex ][ AppData.Instance.SaveData.SpeedLevel[ productIndex ] - 1 ].Cost <= AppData.Instance.SaveData.Money )
			{
				// お金を減らす
				AppData.Instance.SaveData.Money -= AppData.Instance.LevelDatas[ productIndex ][ AppData.Instance.SaveData.SpeedLevel[ productIndex ] - 1 ].Cost;
				MenuInfo.Instance.UpdataText();

				//　スピードを1上げる
				List<int> speedLevel = AppData.Instance.SaveData.SpeedLevel;
				AppData.Instance.SaveData.SpeedLevel[ productIndex ]++;
				AppData.Instance.SaveData.SpeedLevel = speedLevel;

				List<List<float>> machineAbility = AppData.Instance.SaveData.MachineAbility;

				// MachineAbility's Speed slot takes the Speed value of the new level's row.
				machineAbility[ productIndex ][ (int)MenuInfo.StatusEnum.Speed ] = AppData.Instance.LevelDatas[ productIndex ][ AppData.Instance.SaveData.SpeedLevel[ productIndex ] - 1 ].Speed;

				// Writes the edited ability table back through the SaveData property before
				// saving.
				AppData.Instance.SaveData.MachineAbility = machineAbility;

				//保存
				PlayerPrefs.Save();

				// プレイヤー機を作成し直す
				InstantiateObject();

				//購入音
				SoundManager.Instance.PlaySE( SE.BUY_SE );
			}
			else
			{
				// 上げることができない
				//購入出来ないと通知
				ErrorObject.SetActive( true );
				ObjectParent.gameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Mirrors OnClickSpeedLevel, using TurnLevel and the row's Turn value.
	/// </summary>
	public void OnClickTurnLevel()
	{
		// ターンレベルが最大ではないか
		if( AppData.Instance.SaveData.TurnLevel[ productIndex ] < AppData.Instance.LevelDatas[ productIndex ][ AppData.Instance.LevelDatas[ productIndex ].Count - 1 ].level )
		{
			// 上げるのに必要なお金を持っているかを判定する
			if( AppData.Instance.LevelDatas[ productIndex ][ AppData.Instance.SaveData.TurnLevel[ productIndex ] - 1 ].Cost <= AppData.Instance.SaveData.Money )
			{
				// お金を減らす
				AppData.Instance.SaveData.Money -= AppData.Instance.LevelDatas[ productIndex ][ AppData.Instance.SaveData.TurnLevel[ productIndex ] - 1 ].Cost;
				MenuInfo.Instance.UpdataText();

				//　ターンを1上げる
				List<int> turnLevel = AppData.Instance.SaveData.TurnLevel;
				AppData.Instance.SaveData.TurnLevel[ productIndex ]++;
				AppData.Instance.SaveData.TurnLevel = turnLevel;

				List<List<float>> machineAbility = AppData.Instance.SaveData.MachineAbility;

				// MachineAbility's Turn slot takes the Turn value of the new level's row.
				machineAbility[ productIndex ][ (int)MenuInfo.StatusEnum.Turn ] = AppData.Instance.LevelDatas[ productIndex ][ AppData.Instance.SaveData.TurnLevel[ productIndex ] - 1 ].Turn;

				AppData.Instance.SaveData.MachineAbility = machineAbility;

				//保存
				PlayerPrefs.Save();

				// プレイヤー機を作成し直す
				InstantiateObject();

				//購入音
				SoundManager.Instance.PlaySE( SE.BUY_SE );
			}
			else
			{
				// 上げることができない
				//購入出来ないと通知
				ErrorObject.SetActive( true );
				ObjectParent.gameObject.SetActive( false );
			}
		}
	}


	public void CancelSE()
	{
		SoundManager.Instance.PlaySE( SE.ERROR );
	}

	/// <summary>
	/// A RaycastHit2D converts to true only when a collider was hit. The name checks are separate
	/// ifs, and the arrow branches repeat OnClickArrows' wrap logic without playing the choice
	/// sound.
	/// </summary>
	public void HitInvoke( RaycastHit2D hit )
	{
		if( hit )
		{
			if( hit.collider.gameObject.name == "RightButton" )
			{
				if( productIndex >= Products.Length - 1 )
				{
					productIndex = 0;
				}
				else
				{
					productIndex++;
				}

				InstantiateObject();
			}

			if( hit.collider.gameObject.name == "LeftButton" )
			{
				if( productIndex <= 0 )
				{
					productIndex = Products.Length - 1;
				}
				else
				{
					productIndex--;
				}

				InstantiateObject();
			}

			if( hit.collider.gameObject.name == "BuyButton" )
			{
				OnClickBuy();
			}

			if( hit.collider.gameObject.name == "ErrorOffButton" )
			{
				// Closes the error panel and shows the model again, undoing the failed-purchase
				// branches.
				ErrorObject.SetActive( false );
				ObjectParent.gameObject.SetActive( true );
			}

			if( hit.collider.gameObject.name == "SpeedUpButton" )
			{
				OnClickSpeedLevel();
			}

			if( hit.collider.gameObject.name == "TurnUpButton" )
			{
				OnClickTurnLevel();
			}

		}
	}
}
