#pragma warning disable 1591

namespace MyBatteryMonitor
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues()
		{
		}

		public partial class Attribute
		{

			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Attribute()
			{
			}

			// aapt resource value: 0x7f010000
			public const int font = 2130771968;

			// aapt resource value: 0x7f010001
			public const int fontProviderAuthority = 2130771969;

			// aapt resource value: 0x7f010002
			public const int fontProviderCerts = 2130771970;

			// aapt resource value: 0x7f010003
			public const int fontProviderFetchStrategy = 2130771971;

			// aapt resource value: 0x7f010004
			public const int fontProviderFetchTimeout = 2130771972;

			// aapt resource value: 0x7f010005
			public const int fontProviderPackage = 2130771973;

			// aapt resource value: 0x7f010006
			public const int fontProviderQuery = 2130771974;

			// aapt resource value: 0x7f010007
			public const int fontStyle = 2130771975;

			// aapt resource value: 0x7f010008
			public const int fontWeight = 2130771976;
		}

		public partial class Boolean
		{

			static Boolean()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Boolean()
			{
			}

			// aapt resource value: 0x7f020000
			public const int abc_action_bar_embed_tabs = 2130837504;
		}

		public partial class Color
		{

			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color()
			{
			}

			// aapt resource value: 0x7f030000
			public const int my_black = 2130903040;

			// aapt resource value: 0x7f030001
			public const int my_brightNavy = 2130903041;

			// aapt resource value: 0x7f030002
			public const int my_navy = 2130903042;

			// aapt resource value: 0x7f030003
			public const int my_white = 2130903043;

			// aapt resource value: 0x7f030004
			public const int notification_action_color_filter = 2130903044;

			// aapt resource value: 0x7f030005
			public const int notification_icon_bg_color = 2130903045;

			// aapt resource value: 0x7f030006
			public const int notification_material_background_media_default_color = 2130903046;

			// aapt resource value: 0x7f030007
			public const int primary_text_default_material_dark = 2130903047;

			// aapt resource value: 0x7f030008
			public const int ripple_material_light = 2130903048;

			// aapt resource value: 0x7f030009
			public const int secondary_text_default_material_dark = 2130903049;

			// aapt resource value: 0x7f03000a
			public const int secondary_text_default_material_light = 2130903050;
		}

		public partial class Dimension
		{

			static Dimension()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Dimension()
			{
			}

			// aapt resource value: 0x7f040000
			public const int compat_button_inset_horizontal_material = 2130968576;

			// aapt resource value: 0x7f040001
			public const int compat_button_inset_vertical_material = 2130968577;

			// aapt resource value: 0x7f040002
			public const int compat_button_padding_horizontal_material = 2130968578;

			// aapt resource value: 0x7f040003
			public const int compat_button_padding_vertical_material = 2130968579;

			// aapt resource value: 0x7f040004
			public const int compat_control_corner_material = 2130968580;

			// aapt resource value: 0x7f040005
			public const int notification_action_icon_size = 2130968581;

			// aapt resource value: 0x7f040006
			public const int notification_action_text_size = 2130968582;

			// aapt resource value: 0x7f040007
			public const int notification_big_circle_margin = 2130968583;

			// aapt resource value: 0x7f040008
			public const int notification_content_margin_start = 2130968584;

			// aapt resource value: 0x7f040009
			public const int notification_large_icon_height = 2130968585;

			// aapt resource value: 0x7f04000a
			public const int notification_large_icon_width = 2130968586;

			// aapt resource value: 0x7f04000b
			public const int notification_main_column_padding_top = 2130968587;

			// aapt resource value: 0x7f04000c
			public const int notification_media_narrow_margin = 2130968588;

			// aapt resource value: 0x7f04000d
			public const int notification_right_icon_size = 2130968589;

			// aapt resource value: 0x7f04000e
			public const int notification_right_side_padding_top = 2130968590;

			// aapt resource value: 0x7f04000f
			public const int notification_small_icon_background_padding = 2130968591;

			// aapt resource value: 0x7f040010
			public const int notification_small_icon_size_as_large = 2130968592;

			// aapt resource value: 0x7f040011
			public const int notification_subtext_size = 2130968593;

			// aapt resource value: 0x7f040012
			public const int notification_top_pad = 2130968594;

			// aapt resource value: 0x7f040013
			public const int notification_top_pad_large_text = 2130968595;
		}

		public partial class Drawable
		{

			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable()
			{
			}

			// aapt resource value: 0x7f050000
			public const int notification_action_background = 2131034112;

			// aapt resource value: 0x7f050001
			public const int notification_bg = 2131034113;

			// aapt resource value: 0x7f050002
			public const int notification_bg_low = 2131034114;

			// aapt resource value: 0x7f050003
			public const int notification_bg_low_normal = 2131034115;

			// aapt resource value: 0x7f050004
			public const int notification_bg_low_pressed = 2131034116;

			// aapt resource value: 0x7f050005
			public const int notification_bg_normal = 2131034117;

			// aapt resource value: 0x7f050006
			public const int notification_bg_normal_pressed = 2131034118;

			// aapt resource value: 0x7f050007
			public const int notification_icon_background = 2131034119;

			// aapt resource value: 0x7f050008
			public const int notification_template_icon_bg = 2131034120;

			// aapt resource value: 0x7f050009
			public const int notification_template_icon_low_bg = 2131034121;

			// aapt resource value: 0x7f05000a
			public const int notification_tile_bg = 2131034122;

			// aapt resource value: 0x7f05000b
			public const int notify_panel_notification_icon_bg = 2131034123;

			// aapt resource value: 0x7f05000c
			public const int WidgetIcon = 2131034124;
		}

		public partial class Id
		{

			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id()
			{
			}

			// aapt resource value: 0x7f060000
			public const int action0 = 2131099648;

			// aapt resource value: 0x7f060001
			public const int action_container = 2131099649;

			// aapt resource value: 0x7f060002
			public const int action_divider = 2131099650;

			// aapt resource value: 0x7f060003
			public const int action_image = 2131099651;

			// aapt resource value: 0x7f060004
			public const int action_text = 2131099652;

			// aapt resource value: 0x7f060005
			public const int actions = 2131099653;

			// aapt resource value: 0x7f060006
			public const int async = 2131099654;

			// aapt resource value: 0x7f060007
			public const int blocking = 2131099655;

			// aapt resource value: 0x7f060008
			public const int cancel_action = 2131099656;

			// aapt resource value: 0x7f060009
			public const int chronometer = 2131099657;

			// aapt resource value: 0x7f06000a
			public const int clmAwakePercent = 2131099658;

			// aapt resource value: 0x7f06000b
			public const int clmDateTime = 2131099659;

			// aapt resource value: 0x7f06000c
			public const int clmLevel = 2131099660;

			// aapt resource value: 0x7f06000d
			public const int clmPercentHour = 2131099661;

			// aapt resource value: 0x7f06000e
			public const int clmScreenOnTime = 2131099662;

			// aapt resource value: 0x7f06000f
			public const int clmSleepPercent = 2131099663;

			// aapt resource value: 0x7f060010
			public const int clmTemperature = 2131099664;

			// aapt resource value: 0x7f060011
			public const int end_padder = 2131099665;

			// aapt resource value: 0x7f060012
			public const int forever = 2131099666;

			// aapt resource value: 0x7f060013
			public const int icon = 2131099667;

			// aapt resource value: 0x7f060014
			public const int icon_group = 2131099668;

			// aapt resource value: 0x7f060015
			public const int info = 2131099669;

			// aapt resource value: 0x7f060016
			public const int italic = 2131099670;

			// aapt resource value: 0x7f060017
			public const int line1 = 2131099671;

			// aapt resource value: 0x7f060018
			public const int line3 = 2131099672;

			// aapt resource value: 0x7f060019
			public const int linearLayout1 = 2131099673;

			// aapt resource value: 0x7f06001a
			public const int mainLayout = 2131099674;

			// aapt resource value: 0x7f06001b
			public const int media_actions = 2131099675;

			// aapt resource value: 0x7f06001c
			public const int normal = 2131099676;

			// aapt resource value: 0x7f06001d
			public const int notification_background = 2131099677;

			// aapt resource value: 0x7f06001e
			public const int notification_main_column = 2131099678;

			// aapt resource value: 0x7f06001f
			public const int notification_main_column_container = 2131099679;

			// aapt resource value: 0x7f060020
			public const int right_icon = 2131099680;

			// aapt resource value: 0x7f060021
			public const int right_side = 2131099681;

			// aapt resource value: 0x7f060022
			public const int statisticsLayout = 2131099682;

			// aapt resource value: 0x7f060023
			public const int status_bar_latest_event_content = 2131099683;

			// aapt resource value: 0x7f060024
			public const int tag_transition_group = 2131099684;

			// aapt resource value: 0x7f060025
			public const int text = 2131099685;

			// aapt resource value: 0x7f060026
			public const int text2 = 2131099686;

			// aapt resource value: 0x7f060027
			public const int time = 2131099687;

			// aapt resource value: 0x7f060028
			public const int title = 2131099688;

			// aapt resource value: 0x7f060029
			public const int widgetBackground = 2131099689;

			// aapt resource value: 0x7f06002a
			public const int widgetImageView = 2131099690;
		}

		public partial class Integer
		{

			static Integer()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Integer()
			{
			}

			// aapt resource value: 0x7f070000
			public const int cancel_button_image_alpha = 2131165184;

			// aapt resource value: 0x7f070001
			public const int status_bar_notification_info_maxnum = 2131165185;
		}

		public partial class Layout
		{

			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout()
			{
			}

			// aapt resource value: 0x7f080000
			public const int Main = 2131230720;

			// aapt resource value: 0x7f080001
			public const int mainListViewRow = 2131230721;

			// aapt resource value: 0x7f080002
			public const int notification_action = 2131230722;

			// aapt resource value: 0x7f080003
			public const int notification_action_tombstone = 2131230723;

			// aapt resource value: 0x7f080004
			public const int notification_media_action = 2131230724;

			// aapt resource value: 0x7f080005
			public const int notification_media_cancel_action = 2131230725;

			// aapt resource value: 0x7f080006
			public const int notification_template_big_media = 2131230726;

			// aapt resource value: 0x7f080007
			public const int notification_template_big_media_custom = 2131230727;

			// aapt resource value: 0x7f080008
			public const int notification_template_big_media_narrow = 2131230728;

			// aapt resource value: 0x7f080009
			public const int notification_template_big_media_narrow_custom = 2131230729;

			// aapt resource value: 0x7f08000a
			public const int notification_template_custom_big = 2131230730;

			// aapt resource value: 0x7f08000b
			public const int notification_template_icon_group = 2131230731;

			// aapt resource value: 0x7f08000c
			public const int notification_template_lines_media = 2131230732;

			// aapt resource value: 0x7f08000d
			public const int notification_template_media = 2131230733;

			// aapt resource value: 0x7f08000e
			public const int notification_template_media_custom = 2131230734;

			// aapt resource value: 0x7f08000f
			public const int notification_template_part_chronometer = 2131230735;

			// aapt resource value: 0x7f080010
			public const int notification_template_part_time = 2131230736;

			// aapt resource value: 0x7f080011
			public const int SmallWidget = 2131230737;

			// aapt resource value: 0x7f080012
			public const int Statistics = 2131230738;
		}

		public partial class Mipmap
		{

			static Mipmap()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Mipmap()
			{
			}

			// aapt resource value: 0x7f090000
			public const int Icon = 2131296256;
		}

		public partial class Raw
		{

			static Raw()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Raw()
			{
			}

			// aapt resource value: 0x7f0a0000
			public const int oreoTargetText = 2131361792;
		}

		public partial class String
		{

			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String()
			{
			}

			// aapt resource value: 0x7f0b0000
			public const int app_name = 2131427328;

			// aapt resource value: 0x7f0b0001
			public const int status_bar_notification_info_overflow = 2131427329;
		}

		public partial class Style
		{

			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style()
			{
			}

			// aapt resource value: 0x7f0c0000
			public const int MyCustomTheme = 2131492864;

			// aapt resource value: 0x7f0c0001
			public const int TextAppearance_Compat_Notification = 2131492865;

			// aapt resource value: 0x7f0c0002
			public const int TextAppearance_Compat_Notification_Info = 2131492866;

			// aapt resource value: 0x7f0c0003
			public const int TextAppearance_Compat_Notification_Info_Media = 2131492867;

			// aapt resource value: 0x7f0c0004
			public const int TextAppearance_Compat_Notification_Line2 = 2131492868;

			// aapt resource value: 0x7f0c0005
			public const int TextAppearance_Compat_Notification_Line2_Media = 2131492869;

			// aapt resource value: 0x7f0c0006
			public const int TextAppearance_Compat_Notification_Media = 2131492870;

			// aapt resource value: 0x7f0c0007
			public const int TextAppearance_Compat_Notification_Time = 2131492871;

			// aapt resource value: 0x7f0c0008
			public const int TextAppearance_Compat_Notification_Time_Media = 2131492872;

			// aapt resource value: 0x7f0c0009
			public const int TextAppearance_Compat_Notification_Title = 2131492873;

			// aapt resource value: 0x7f0c000a
			public const int TextAppearance_Compat_Notification_Title_Media = 2131492874;

			// aapt resource value: 0x7f0c000b
			public const int Widget_Compat_NotificationActionContainer = 2131492875;

			// aapt resource value: 0x7f0c000c
			public const int Widget_Compat_NotificationActionText = 2131492876;
		}
		
		public partial class Styleable
		{
			public static int[] FontFamily = new int[] {
				2130771969,
				2130771970,
				2130771971,
				2130771972,
				2130771973,
				2130771974};
			public static int[] FontFamilyFont = new int[] {
				16844082,
				16844083,
				16844095,
				2130771968,
				2130771975,
				2130771976};

			static Styleable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Styleable()
			{
			}

			// aapt resource value: { 0x01010532,0x01010533,0x01010535,0x7F010000,0x7F010007,0x7F010008 }
			public const int FontFamilyFont_android_font = 0;
			public const int FontFamilyFont_android_fontStyle = 2;
			public const int FontFamilyFont_android_fontWeight = 1;
			public const int FontFamilyFont_font = 3;
			public const int FontFamilyFont_fontStyle = 4;
			public const int FontFamilyFont_fontWeight = 5;
			// aapt resource value: { 0x7F010001,0x7F010002,0x7F010003,0x7F010004,0x7F010005,0x7F010006 }
			public const int FontFamily_fontProviderAuthority = 0;
			public const int FontFamily_fontProviderCerts = 1;
			public const int FontFamily_fontProviderFetchStrategy = 2;
			public const int FontFamily_fontProviderFetchTimeout = 3;
			public const int FontFamily_fontProviderPackage = 4;
			public const int FontFamily_fontProviderQuery = 5;
		}
		
		public partial class Xml
		{

			static Xml()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Xml()
			{
			}

			// aapt resource value: 0x7f0e0000
			public const int appwidgetprovider = 2131623936;
		}
	}
}
#pragma warning restore 1591
