	/*
	 * Static UI helpers that attach click-message, extended-message and double-click-preventer
	 * components to a button, replacing any already present. Other helpers apply black outline
	 * effects to labels and expose fixed colors and sound resource paths. A converter turns
	 * <$t>-tagged text into composite format strings. The class holds no state, and the color
	 * getters build a new Color on every access.
	 */
	using System.Runtime.CompilerServices;
	using UnityEngine;
	using System.Text;
	using Game;
	
	public class MainUIGeneral
	{
		/// <summary>
		/// Replaces any existing UIButtonMessage with a new one that sends functionName to
		/// msgTarget on the given trigger (OnClick by default). Object.Destroy is deferred to the
		/// end of the frame, so the old component remains until then. Returns the same button.
		/// </summary>
		public static GameObject AddUIButtonMessage(GameObject button, GameObject msgTarget, string functionName, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
		{
			UIButtonMessage message = button.GetComponent<UIButtonMessage> ();
			if (message != null) 
			{
				Object.Destroy(message);	
			}
			message = button.AddComponent<UIButtonMessage>();
			message.trigger = trigger;
			message.target = msgTarget;
			message.functionName = functionName;
			
			return button;
		}
		
		/// <summary>
		/// Same replacement pattern for UIButtonMessageEx, except that the trigger has no default.
		/// </summary>
		public static GameObject AddUIButtonMessageEx( GameObject button, GameObject msgTarget, string functionName, UIButtonMessageEx.Trigger trigger )
		{
			UIButtonMessageEx message = button.GetComponent<UIButtonMessageEx>();
			if( message != null )
			{
				Object.Destroy( message );
			}
			
			message = button.AddComponent<UIButtonMessageEx>();
			message.target = msgTarget;
			message.functionName = functionName;
			message.trigger = trigger;
			
			return button;
		}

		/// <summary>
		/// Destroys any previous preventer, then returns the newly added one so the caller can
		/// configure it.
		/// </summary>
		public static DoubleClickPreventer AddDoubleClickPreventer( GameObject button )
		{
			DoubleClickPreventer doubleClickPreventer = button.GetComponent<DoubleClickPreventer>();
			if( doubleClickPreventer != null )
			{
				Object.Destroy( doubleClickPreventer );
			}
			
			doubleClickPreventer = button.AddComponent<DoubleClickPreventer>();
			return doubleClickPreventer;
		}
		
		/// <summary>
		/// Does nothing for a null object or one without a UILabel; otherwise gives the label a
		/// black outline offset by 1 unit in x and y.
		/// </summary>
		public static void AddNomalContentOutline( GameObject labelObj )
		{
			if( labelObj != null && labelObj.GetComponent<UILabel>() != null )
			{
				labelObj.GetComponent<UILabel>().effectStyle = UILabel.Effect.Outline;
				labelObj.GetComponent<UILabel>().effectColor = Color.black;
				labelObj.GetComponent<UILabel>().effectDistance = new Vector2( 1.0f, 1.0f );
			}
		}
		
		/// <summary>
		/// Card-button variant: the same black outline with a 2-unit offset.
		/// </summary>
		public static void AddCardBtnContentOutline( GameObject labelObj )
		{
			if( labelObj != null && labelObj.GetComponent<UILabel>() != null )
			{
				labelObj.GetComponent<UILabel>().effectStyle = UILabel.Effect.Outline;
				labelObj.GetComponent<UILabel>().effectColor = Color.black;
				labelObj.GetComponent<UILabel>().effectDistance = new Vector2( 2.0f, 2.0f );
			}			
		}
		
		
		/// <summary>
		/// The colors below are written as 0–255 values divided by 255 to get Unity's 0–1 scale;
		/// e.g. 130/255 ≈ 0.51.
		/// </summary>
		public static Color ContentColor
		{			
			get
			{						
					Color	theColor = new Color( 130.0f / 255.0f, 207.0f / 255.0f, 255.0f / 255.0f );
					return theColor;									
			}
		}
		
		public static Color ContentTitleColor
		{
			get
			{
					Color	theColor = new Color( 255.0f/255.0f, 255.0f/255.0f, 255.0f/255.0f );
					return theColor;													
			}
		}
		
		public static Color SkillInfoColor
		{
			get
			{
					Color	theColor = new Color( 125.0f / 255.0f, 273.0f / 255.0f, 244.0f / 255.0f );
					return theColor;											
			}
		}
		

		
		public static Color TitleColor
		{
			get
			{							
					Color	theColor = new Color( 214.0f / 255.0f, 230.0f / 255.0f, 255.0f / 255.0f );
					return theColor;
			}
		}
		
		public static Color SubTitleColor
		{
			get
			{			
					Color	theColor = new Color( 236.0f / 255.0f, 210.0f / 255.0f, 39.0f / 255.0f );
					return theColor;				
			}
		}

		// Title Holder Common Color 
		public static Color WarningColor
		{
			get
			{
				Color	theColor = new Color( 254.0f/255.0f, 1.0f  /255.0f, 3.0f  /255.0f );
				return theColor;
			}
		}

		public static Color ValueableColor
		{
			get
			{
				Color	theColor = new Color( 23.0f /255.0f,  115.0f/255.0f, 44.0f /255.0f );
				return theColor;
			}
		}

		public static Color	RemoveColor
		{
			get
			{
				Color	theColor = new Color( 253.0f/255.0f, 253.0f/255.0f, 2.75f/255.0f );
				return theColor;
			}	
		}
		
		public static Color ButtonColor
		{
			get
			{
					Color   theColor = new Color( 162.0f/255.0f, 244.0f/255.0f, 254.0f/255.0f );
					return theColor;
			}
		}
			
		public static Color NormalBtnColor
		{
			get
			{	
					// Plain white rather than a computed value.
					return Color.white;
			}
		}

		public static Color	RewardInfoColor
		{
			get
			{
					// ( 141/255, 187/255, 159/255 )
					Color   theColor = new Color( 141.0f / 255.0f, 187.0f / 255.0f, 159.0f / 255.0f);
					return theColor;
			}
		}
		
		public static Color InputInfoColor
		{
			get
			{
				Color	theColor = new Color( 253.0f / 255.0f, 241.0f / 255.0f, 137.0f / 255.0f );
				return theColor;
			}
		}
		
		public static Color InputConfirmColor
		{
			get
			{
				Color	theColor = new Color( 141.0f / 255.0f, 141.0f / 255.0f, 141.0f / 255.0f );
				return theColor;
			}
		}
		
		public static Color UsingLabelColor
		{
			get
			{
				// Written directly in the 0–1 scale: full red, 0.4 green, no blue.
				return new Color( 1.0f, 0.4f, 0 );
			}
		}
		

		
		/// <summary>
		/// Slash-separated resource paths, in the same form as the paths passed to
		/// GameAudioManager.PlaySound in MainPagePanel.
		/// </summary>
		public static string SoundAgree
		{
			get
			{	
				return "Sound/UI/UI_agree";
			}
		}
		
		public static string SoundCancel
		{
			get
			{
				return "Sound/UI/UI_cancel";
			}
		}
		
		public static string SoundQuest
		{
			get
			{
				return "Sound/UI/UI_quest";
			}
		}
		
		public static string FormatString(int i)
		{
 			string str = "00000001";
			string[] strs = str.Split( new string[]{ "<$t>" }, System.StringSplitOptions.None);
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(strs[0]);
			for(int j = 1; j<strs.Length; j++)
			{
				stringBuilder.Append('{');
				stringBuilder.Append(j-1);
				stringBuilder.Append('}');
				stringBuilder.Append(strs[j]);
			}
			return stringBuilder.ToString().Replace( "<br>", "\n" );
		}
		
		/// <summary>
		/// Turns each &lt;$t&gt; marker into a numbered placeholder, counting from 0 left to right,
		/// and each &lt;br&gt; into a newline. Example: "Hi &lt;$t&gt;, you got
		/// &lt;$t&gt;&lt;br&gt;" splits into three parts and becomes "Hi {0}, you got {1}\n". Text
		/// without markers comes back unchanged apart from &lt;br&gt;, and a null str throws.
		/// </summary>
		public static string FormatString(string str)
		{
			string[] strs =str.Split( new string[]{ "<$t>" }, System.StringSplitOptions.None);
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(strs[0]);
			for(int i = 1; i<strs.Length; i++)
			{
				stringBuilder.Append('{');
				stringBuilder.Append(i-1);
				stringBuilder.Append('}');
				stringBuilder.Append(strs[i]);
			}
			return stringBuilder.ToString().Replace( "<br>", "\n" );
		}
	}
