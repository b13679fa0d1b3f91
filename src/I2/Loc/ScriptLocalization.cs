/*
 * Maps localization term paths to typed names. Each nested static class stands for one term
 * category. Each of its get-only properties passes one fixed term string to Get, which forwards it
 * to LocalizationManager.GetTranslation with default options and returns the string it gets back.
 * No fields exist, so nothing is cached and every property read runs a new lookup. The term
 * literal is the only link to the translation data. Each property name comes from the term's last
 * segment, with spaces and hyphens turned into underscores and an underscore placed before a
 * leading digit. Callers that need any non-default option call Get directly.
 */
using UnityEngine;

namespace I2.Loc
{
    /// <summary>
    /// The class is static and declares no fields, so its members can be read at any point and in
    /// any order, with no setup step here.
    /// </summary>
    public static class ScriptLocalization
    {
        /// <summary>
        /// Gives every lookup a single entry point. The default values here are what each generated
        /// property below uses, because those properties pass only the term. Reading UI_PAUSE.yes,
        /// for example, makes the same call as Get("UI/PAUSE/yes", true, 0, true, false, null,
        /// null). Call Get directly to pass a different value for any of the six options, such as
        /// applyParameters, localParametersRoot or overrideLanguage.
        /// </summary>
        public static string Get(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0,
            bool ignoreRTLnumbers = true, bool applyParameters = false,
            GameObject localParametersRoot = null, string overrideLanguage = null)
        {
            // All seven arguments are passed by position, so their order here must match
            // GetTranslation's parameter list. Its result is returned as it comes, with no check
            // or change, whatever the term.
            return LocalizationManager.GetTranslation(Term, FixForRTL, maxLineLengthForRTL, ignoreRTLnumbers, applyParameters,
                localParametersRoot, overrideLanguage);
        }

        /// <summary>
        /// A class name is the term's category path with slashes and spaces turned into
        /// underscores: the prefix "App Name/" gives App_Name. Moving a term to another category
        /// therefore also means moving its property to another class.
        /// </summary>
        public static class App_Name
        {
            /// <summary>
            /// The term text and the property name are separate at compile time. If a term is
            /// mistyped here or renamed in the translation data, the code still compiles, and the
            /// mismatch shows up only when the lookup runs.
            /// </summary>
            public static string  app_name => Get("App Name/app_name");
            public static string  short_app_name => Get("App Name/short_app_name");
        }

        /// <summary>
        /// Characters and Island_Names declare the same five member names, but the category prefix
        /// in each term differs. Characters.tom reads "Characters/tom" and Island_Names.tom reads
        /// "Island Names/tom", so the class a caller picks decides which term is looked up.
        /// </summary>
        public static class Characters
        {
            public static string  angela => Get("Characters/angela");
            public static string  ben => Get("Characters/ben");
            public static string  ginger => Get("Characters/ginger");
            public static string  hank => Get("Characters/hank");
            public static string  tom => Get("Characters/tom");
        }

        /// <summary>
        /// The properties are computed on every read. A value a caller stores once will not follow
        /// later changes in what GetTranslation returns for the same term; read the property again
        /// to get the current result.
        /// </summary>
        public static class Chest_Qualities
        {
            public static string  bronze => Get("Chest Qualities/bronze");
            public static string  gold => Get("Chest Qualities/gold");
            public static string  platinum => Get("Chest Qualities/platinum");
            public static string  silver => Get("Chest Qualities/silver");
            public static string  wood => Get("Chest Qualities/wood");
        }

        /// <summary>
        /// The font and font-material classes return plain strings like every other class. Whatever
        /// the translation data holds for these terms reaches the caller as text, and any use of
        /// that text as an asset name is up to the caller.
        /// </summary>
        public static class Fonts
        {
            public static string  TitanOne_Regular => Get("Fonts/TitanOne-Regular");
            public static string  amsiprocond_black => Get("Fonts/amsiprocond-black");
        }

        /// <summary>
        /// A class holds only the terms directly inside its own category. The deeper path
        /// "Fonts/European" therefore gets its own class instead of members in Fonts, so nested
        /// categories show up as sibling classes whose names join the path with underscores.
        /// </summary>
        public static class Fonts_European
        {
            /// <summary>
            /// The term segment has a space, a hyphen and a space between two of its words. Each of
            /// those three characters becomes one underscore, which gives the triple underscore in
            /// this name.
            /// </summary>
            public static string  Stawix___Amsi_Pro_Narw_Ultra_Italic => Get("Fonts/European/Stawix - Amsi Pro Narw Ultra Italic");
        }

        /// <summary>
        /// Each material class joins the whole path "Fonts/Materials/" plus the font segment into
        /// one class name. A member name shared between these classes, such as White or BlueStroke,
        /// therefore reads a different term in each class.
        /// </summary>
        public static class Fonts_Materials_amsiprocond_black
        {
            public static string  BlueEmboss => Get("Fonts/Materials/amsiprocond-black/BlueEmboss");
            public static string  BlueEmbossSmaller => Get("Fonts/Materials/amsiprocond-black/BlueEmbossSmaller");
            public static string  BlueStroke => Get("Fonts/Materials/amsiprocond-black/BlueStroke");
            /// <summary>
            /// The term segment here is "BlueStroke Smaller", with a space, so the name is
            /// BlueStroke_Smaller. The BlueStrokeSmaller members elsewhere come from a term with no
            /// space. The two forms name different terms and cannot stand in for each other.
            /// </summary>
            public static string  BlueStroke_Smaller => Get("Fonts/Materials/amsiprocond-black/BlueStroke Smaller");
            public static string  Emphasis => Get("Fonts/Materials/amsiprocond-black/Emphasis");
            public static string  GreenStroke => Get("Fonts/Materials/amsiprocond-black/GreenStroke");
            public static string  OrangeStroke => Get("Fonts/Materials/amsiprocond-black/OrangeStroke");
            public static string  RedStroke => Get("Fonts/Materials/amsiprocond-black/RedStroke");
            public static string  White => Get("Fonts/Materials/amsiprocond-black/White");
        }

        /// <summary>
        /// Twelve material terms. The class name repeats the triple underscore of its font segment,
        /// because it follows the same space-hyphen-space conversion as the Fonts_European member.
        /// </summary>
        public static class Fonts_Materials_Stawix___Amsi_Pro_Narw_Ultra_Italic
        {
            public static string  Blue => Get("Fonts/Materials/Stawix - Amsi Pro Narw Ultra Italic/Blue");
            public static string  ButtonText => Get("Fonts/Materials/Stawix - Amsi Pro Narw Ultra Italic/ButtonText");
            public static string  Common => Get("Fonts/Materials/Stawix - Amsi Pro Narw Ultra Italic/Common");
            public static string  Epic => Get("Fonts/Materials/Stawix - Amsi Pro Narw Ultra Italic/Epic");
            public static string  Gold => Get("Fonts/Materials/Stawix - Amsi Pro Narw Ultra Italic/Gold");
            public static string  Green => Get("Fonts/Materials/Stawix - Amsi Pro Narw Ultra Italic/Green");
            public static string  Header => Get("Fonts/Materials/Stawix - Amsi Pro Narw Ultra Italic/Header");
            public static string  JetskiCard => Get("Fonts/Materials/Stawix - Amsi Pro Narw Ultra Italic/JetskiCard");
            public static string  Legendary => Get("Fonts/Materials/Stawix - Amsi Pro Narw Ultra Italic/Legendary");
            public static string  Rare => Get("Fonts/Materials/Stawix - Amsi Pro Narw Ultra Italic/Rare");
            public static string  Silver => Get("Fonts/Materials/Stawix - Amsi Pro Narw Ultra Italic/Silver");
            public static string  White => Get("Fonts/Materials/Stawix - Amsi Pro Narw Ultra Italic/White");
        }

        /// <summary>
        /// Six material terms. Bevel_Gold and Bevel_Grey keep underscores that are already in their
        /// terms, so an underscore in a property name is not always a converted space or hyphen.
        /// </summary>
        public static class Fonts_Materials_TitanOne_Regular
        {
            public static string  Bevel => Get("Fonts/Materials/TitanOne-Regular/Bevel");
            public static string  Bevel_Gold => Get("Fonts/Materials/TitanOne-Regular/Bevel_Gold");
            public static string  Bevel_Grey => Get("Fonts/Materials/TitanOne-Regular/Bevel_Grey");
            public static string  BlueStroke => Get("Fonts/Materials/TitanOne-Regular/BlueStroke");
            public static string  BlueStrokeSmaller => Get("Fonts/Materials/TitanOne-Regular/BlueStrokeSmaller");
            public static string  Orange => Get("Fonts/Materials/TitanOne-Regular/Orange");
        }

        public static class Island_Names
        {
            public static string  angela => Get("Island Names/angela");
            public static string  ben => Get("Island Names/ben");
            public static string  ginger => Get("Island Names/ginger");
            public static string  hank => Get("Island Names/hank");
            public static string  tom => Get("Island Names/tom");
        }

        /// <summary>
        /// Class names keep the casing of the category, so the lower-case "names" here comes from
        /// the term prefix "Jetski names/", not from a choice made in the class.
        /// </summary>
        public static class Jetski_names
        {
            /// <summary>
            /// The term "Blow-up Jetski" shows both conversions at once: the hyphen and the space
            /// each become an underscore, which gives Blow_up_Jetski.
            /// </summary>
            public static string  Blow_up_Jetski => Get("Jetski names/Blow-up Jetski");
            public static string  Bumper => Get("Jetski names/Bumper");
            public static string  Candyheart => Get("Jetski names/Candyheart");
            public static string  Cruiser => Get("Jetski names/Cruiser");
            public static string  Fluffy => Get("Jetski names/Fluffy");
            public static string  Fruity => Get("Jetski names/Fruity");
            public static string  Full_Throttle => Get("Jetski names/Full Throttle");
            public static string  Hobo => Get("Jetski names/Hobo");
            public static string  LongJohnSilver => Get("Jetski names/LongJohnSilver");
            public static string  Lullaby => Get("Jetski names/Lullaby");
            public static string  Moneybags => Get("Jetski names/Moneybags");
            public static string  Pincushion => Get("Jetski names/Pincushion");
            public static string  Porter => Get("Jetski names/Porter");
            public static string  Raccoon => Get("Jetski names/Raccoon");
            public static string  RedBaron => Get("Jetski names/RedBaron");
            public static string  Rocketship => Get("Jetski names/Rocketship");
            public static string  Snake => Get("Jetski names/Snake");
            public static string  SpeedyGreedy => Get("Jetski names/SpeedyGreedy");
            public static string  Starter => Get("Jetski names/Starter");
            public static string  Swandive => Get("Jetski names/Swandive");
            /// <summary>
            /// Segments written as one word in the term, such as TheAngler or RedBaron, stay as
            /// they are, while "The Duck" gains an underscore for its space. The property name
            /// follows the term's own spelling, not a single house style.
            /// </summary>
            public static string  The_Duck => Get("Jetski names/The Duck");
            public static string  TheAngler => Get("Jetski names/TheAngler");
            public static string  Tiger => Get("Jetski names/Tiger");
            public static string  Tiki_ski => Get("Jetski names/Tiki-ski");
            public static string  Wyvern => Get("Jetski names/Wyvern");
        }

        /// <summary>
        /// Thirty-two terms, most of them in numbered families: default1 to 4; free_chest,
        /// main_chest and race_chest 1 to 5; free_cooldown, main_cooldown, race_cooldown and
        /// main_empty 1 to 3; plus title. The number is part of each term, and the class has no
        /// indexer. Code that picks a variant by number must either branch over these properties or
        /// build the term string itself and call Get.
        /// </summary>
        public static class Notifications
        {
            public static string  default1 => Get("Notifications/default1");
            public static string  default2 => Get("Notifications/default2");
            public static string  default3 => Get("Notifications/default3");
            public static string  default4 => Get("Notifications/default4");
            /// <summary>
            /// Here is the built-string route worked through. For n = 3,
            /// Get("Notifications/free_chest" + n) asks for the same term as free_chest3. For n = 6
            /// it asks for "Notifications/free_chest6", which has no property in this class.
            /// </summary>
            public static string  free_chest1 => Get("Notifications/free_chest1");
            public static string  free_chest2 => Get("Notifications/free_chest2");
            public static string  free_chest3 => Get("Notifications/free_chest3");
            public static string  free_chest4 => Get("Notifications/free_chest4");
            public static string  free_chest5 => Get("Notifications/free_chest5");
            public static string  free_cooldown1 => Get("Notifications/free_cooldown1");
            public static string  free_cooldown2 => Get("Notifications/free_cooldown2");
            public static string  free_cooldown3 => Get("Notifications/free_cooldown3");
            public static string  main_chest1 => Get("Notifications/main_chest1");
            public static string  main_chest2 => Get("Notifications/main_chest2");
            public static string  main_chest3 => Get("Notifications/main_chest3");
            public static string  main_chest4 => Get("Notifications/main_chest4");
            public static string  main_chest5 => Get("Notifications/main_chest5");
            public static string  main_cooldown1 => Get("Notifications/main_cooldown1");
            public static string  main_cooldown2 => Get("Notifications/main_cooldown2");
            public static string  main_cooldown3 => Get("Notifications/main_cooldown3");
            public static string  main_empty1 => Get("Notifications/main_empty1");
            public static string  main_empty2 => Get("Notifications/main_empty2");
            public static string  main_empty3 => Get("Notifications/main_empty3");
            public static string  race_chest1 => Get("Notifications/race_chest1");
            public static string  race_chest2 => Get("Notifications/race_chest2");
            public static string  race_chest3 => Get("Notifications/race_chest3");
            public static string  race_chest4 => Get("Notifications/race_chest4");
            public static string  race_chest5 => Get("Notifications/race_chest5");
            public static string  race_cooldown1 => Get("Notifications/race_cooldown1");
            public static string  race_cooldown2 => Get("Notifications/race_cooldown2");
            public static string  race_cooldown3 => Get("Notifications/race_cooldown3");
            /// <summary>
            /// This title reads "Notifications/title". Each title member in the UI classes reads
            /// its own category's term, so the same member name never shares text between classes.
            /// </summary>
            public static string  title => Get("Notifications/title");
        }

        /// <summary>
        /// Six effect terms. Race_Objectives_Name below has seven, and RUBBER_RAMPAGE appears only
        /// there. Code that reads a name and an effect for every objective has to handle that one
        /// on its own.
        /// </summary>
        public static class Race_Objectives_Effect
        {
            public static string  AIR_TIME => Get("Race Objectives/Effect/AIR_TIME");
            public static string  BEAT_THE_BOSS => Get("Race Objectives/Effect/BEAT_THE_BOSS");
            public static string  FRUIT_PUNCH => Get("Race Objectives/Effect/FRUIT_PUNCH");
            public static string  LUGGAGE_LIFTERS => Get("Race Objectives/Effect/LUGGAGE_LIFTERS");
            public static string  SPEED_DEMONS => Get("Race Objectives/Effect/SPEED_DEMONS");
            public static string  STUNT_CONTEST => Get("Race Objectives/Effect/STUNT_CONTEST");
        }

        /// <summary>
        /// Name and Effect use the same member names. The same objective identifier therefore reads
        /// its name term in this class and its effect term in the class above, depending on which
        /// class the caller uses.
        /// </summary>
        public static class Race_Objectives_Name
        {
            public static string  AIR_TIME => Get("Race Objectives/Name/AIR_TIME");
            public static string  BEAT_THE_BOSS => Get("Race Objectives/Name/BEAT_THE_BOSS");
            public static string  FRUIT_PUNCH => Get("Race Objectives/Name/FRUIT_PUNCH");
            public static string  LUGGAGE_LIFTERS => Get("Race Objectives/Name/LUGGAGE_LIFTERS");
            public static string  RUBBER_RAMPAGE => Get("Race Objectives/Name/RUBBER_RAMPAGE");
            public static string  SPEED_DEMONS => Get("Race Objectives/Name/SPEED_DEMONS");
            public static string  STUNT_CONTEST => Get("Race Objectives/Name/STUNT_CONTEST");
        }

        /// <summary>
        /// Fifty of the fifty-one terms form 25 pairs: a name term and a matching term with _DESC
        /// added, such as PIGGY and PIGGY_DESC. A caller finds an ability's description property by
        /// adding _DESC to the member name. BlueStroke is the one entry without a partner.
        /// </summary>
        public static class Special_Ability
        {
            public static string  BALLOON => Get("Special Ability/BALLOON");
            public static string  BALLOON_DESC => Get("Special Ability/BALLOON_DESC");
            public static string  BIPLANE => Get("Special Ability/BIPLANE");
            public static string  BIPLANE_DESC => Get("Special Ability/BIPLANE_DESC");
            public static string  BOOSTER_ROCKETS => Get("Special Ability/BOOSTER_ROCKETS");
            public static string  BOOSTER_ROCKETS_DESC => Get("Special Ability/BOOSTER_ROCKETS_DESC");
            /// <summary>
            /// This reads "Special Ability/BlueStroke". It is a different term from the BlueStroke
            /// members of the font material classes, even though the member names match.
            /// </summary>
            public static string  BlueStroke => Get("Special Ability/BlueStroke");
            public static string  DODGEM => Get("Special Ability/DODGEM");
            public static string  DODGEM_DESC => Get("Special Ability/DODGEM_DESC");
            public static string  DRAGON => Get("Special Ability/DRAGON");
            public static string  DRAGON_DESC => Get("Special Ability/DRAGON_DESC");
            public static string  DRAGSTER => Get("Special Ability/DRAGSTER");
            public static string  DRAGSTER_DESC => Get("Special Ability/DRAGSTER_DESC");
            public static string  FISH => Get("Special Ability/FISH");
            public static string  FISH_DESC => Get("Special Ability/FISH_DESC");
            public static string  FRICTIONLESS => Get("Special Ability/FRICTIONLESS");
            public static string  FRICTIONLESS_DESC => Get("Special Ability/FRICTIONLESS_DESC");
            public static string  INFLATABLE_LOVER => Get("Special Ability/INFLATABLE_LOVER");
            public static string  INFLATABLE_LOVER_DESC => Get("Special Ability/INFLATABLE_LOVER_DESC");
            public static string  INVESTOR => Get("Special Ability/INVESTOR");
            public static string  INVESTOR_DESC => Get("Special Ability/INVESTOR_DESC");
            public static string  MELON_LOVER => Get("Special Ability/MELON_LOVER");
            public static string  MELON_LOVER_DESC => Get("Special Ability/MELON_LOVER_DESC");
            public static string  ON_YOUR_MARKS => Get("Special Ability/ON_YOUR_MARKS");
            public static string  ON_YOUR_MARKS_DESC => Get("Special Ability/ON_YOUR_MARKS_DESC");
            public static string  PADDED => Get("Special Ability/PADDED");
            public static string  PADDED_DESC => Get("Special Ability/PADDED_DESC");
            public static string  PETALS => Get("Special Ability/PETALS");
            public static string  PETALS_DESC => Get("Special Ability/PETALS_DESC");
            public static string  PIGGY => Get("Special Ability/PIGGY");
            public static string  PIGGY_DESC => Get("Special Ability/PIGGY_DESC");
            public static string  PINATA => Get("Special Ability/PINATA");
            public static string  PINATA_DESC => Get("Special Ability/PINATA_DESC");
            public static string  PIRATE => Get("Special Ability/PIRATE");
            public static string  PIRATE_DESC => Get("Special Ability/PIRATE_DESC");
            public static string  PREDATOR => Get("Special Ability/PREDATOR");
            public static string  PREDATOR_DESC => Get("Special Ability/PREDATOR_DESC");
            public static string  RAINBOW_POWER => Get("Special Ability/RAINBOW_POWER");
            public static string  RAINBOW_POWER_DESC => Get("Special Ability/RAINBOW_POWER_DESC");
            public static string  RUBBER => Get("Special Ability/RUBBER");
            public static string  RUBBER_DESC => Get("Special Ability/RUBBER_DESC");
            public static string  SCAVENGER => Get("Special Ability/SCAVENGER");
            public static string  SCAVENGER_DESC => Get("Special Ability/SCAVENGER_DESC");
            public static string  SLITHER => Get("Special Ability/SLITHER");
            public static string  SLITHER_DESC => Get("Special Ability/SLITHER_DESC");
            public static string  SUITCASE_LOVER => Get("Special Ability/SUITCASE_LOVER");
            public static string  SUITCASE_LOVER_DESC => Get("Special Ability/SUITCASE_LOVER_DESC");
            public static string  THIEF => Get("Special Ability/THIEF");
            public static string  THIEF_DESC => Get("Special Ability/THIEF_DESC");
            public static string  WRECKING_BALL => Get("Special Ability/WRECKING_BALL");
            public static string  WRECKING_BALL_DESC => Get("Special Ability/WRECKING_BALL_DESC");
        }

        /// <summary>
        /// A nested class named System hides the System namespace for any code written inside
        /// ScriptLocalization. Such code must write global::System to reach the framework
        /// namespace. From outside, these terms are reached as ScriptLocalization.System.
        /// </summary>
        public static class System
        {
            public static string  ExtraCharacters => Get("System/ExtraCharacters");
            /// <summary>
            /// These terms are code-style identifiers with numeric suffixes. They contain no spaces
            /// or hyphens, so each property name is exactly the term's last segment.
            /// </summary>
            public static string  GP_GAMEHELPER_FAIL_01 => Get("System/GP_GAMEHELPER_FAIL_01");
            public static string  GP_GAMEHELPER_ISSUE_01 => Get("System/GP_GAMEHELPER_ISSUE_01");
            public static string  GP_GAMEHELPER_LICENSE_ERROR_01 => Get("System/GP_GAMEHELPER_LICENSE_ERROR_01");
            public static string  GP_GAMEHELPER_MISCONFIGURED_01 => Get("System/GP_GAMEHELPER_MISCONFIGURED_01");
            public static string  GP_GAMEHELPER_UNKNOWN_ERROR_01 => Get("System/GP_GAMEHELPER_UNKNOWN_ERROR_01");
            public static string  SYS_CANCEL_01 => Get("System/SYS_CANCEL_01");
            public static string  SYS_ERR_01 => Get("System/SYS_ERR_01");
            public static string  SYS_FB_UPDATE_BODY_01 => Get("System/SYS_FB_UPDATE_BODY_01");
            public static string  SYS_FB_UPDATE_BUTTON_01 => Get("System/SYS_FB_UPDATE_BUTTON_01");
            public static string  SYS_FB_UPDATE_BUTTON_02 => Get("System/SYS_FB_UPDATE_BUTTON_02");
            public static string  SYS_FB_UPDATE_HEADING_01 => Get("System/SYS_FB_UPDATE_HEADING_01");
            public static string  SYS_NEW_VERSION_01 => Get("System/SYS_NEW_VERSION_01");
            public static string  SYS_NEW_VERSION_02 => Get("System/SYS_NEW_VERSION_02");
            public static string  SYS_NEW_VERSION_03 => Get("System/SYS_NEW_VERSION_03");
            public static string  SYS_NOTIF_01 => Get("System/SYS_NOTIF_01");
            public static string  SYS_NOTIF_02 => Get("System/SYS_NOTIF_02");
            /// <summary>
            /// SYS_NOTIF_02_GP is a separate term from SYS_NOTIF_02. Nothing in this class picks
            /// between them, so the caller decides which one to read.
            /// </summary>
            public static string  SYS_NOTIF_02_GP => Get("System/SYS_NOTIF_02_GP");
            public static string  SYS_NOTNOW_01 => Get("System/SYS_NOTNOW_01");
            public static string  SYS_OK_01 => Get("System/SYS_OK_01");
            public static string  SYS_PUR_ERR_01 => Get("System/SYS_PUR_ERR_01");
            public static string  SYS_PUR_ERR_02 => Get("System/SYS_PUR_ERR_02");
            public static string  SYS_PUR_ERR_03 => Get("System/SYS_PUR_ERR_03");
            public static string  SYS_RK_BUT_01 => Get("System/SYS_RK_BUT_01");
            public static string  SYS_RK_BUT_02 => Get("System/SYS_RK_BUT_02");
            public static string  SYS_RK_ERR_01 => Get("System/SYS_RK_ERR_01");
            public static string  SYS_RK_ERR_02 => Get("System/SYS_RK_ERR_02");
            public static string  SYS_SAVE_01 => Get("System/SYS_SAVE_01");
            public static string  SYS_SETTINGS_01 => Get("System/SYS_SETTINGS_01");
            public static string  SYS_SHARE_IMAGE => Get("System/SYS_SHARE_IMAGE");
            public static string  SYS_SHARE_OTHER => Get("System/SYS_SHARE_OTHER");
            public static string  SYS_SHARE_TEXT => Get("System/SYS_SHARE_TEXT");
            public static string  SYS_WALL_SAVE_ERR_01 => Get("System/SYS_WALL_SAVE_ERR_01");
            public static string  SYS_WARNING_01 => Get("System/SYS_WARNING_01");
        }

        /// <summary>
        /// Only terms directly under "UI/" belong here. Every deeper UI category, such as
        /// "UI/AGE_GATE", gets its own class prefixed UI_ below, so a term's full path, not just
        /// its first segment, decides which class holds it.
        /// </summary>
        public static class UI
        {
            public static string  ChestHint => Get("UI/ChestHint");
            public static string  DailyPlayInstruction => Get("UI/DailyPlayInstruction");
            public static string  DailyRewards => Get("UI/DailyRewards");
            public static string  Day => Get("UI/Day");
            public static string  DeselectAll => Get("UI/DeselectAll");
            public static string  NextBonus => Get("UI/NextBonus");
            public static string  NoChest => Get("UI/NoChest");
            public static string  SelectAll => Get("UI/SelectAll");
            public static string  StarterPack => Get("UI/StarterPack");
            public static string  StarterPackContents => Get("UI/StarterPackContents");
            public static string  Steering => Get("UI/Steering");
            public static string  Submit => Get("UI/Submit");
            public static string  TrophyContinue => Get("UI/TrophyContinue");
        }

        public static class UI_AGE_GATE
        {
            public static string  dear_player => Get("UI/AGE_GATE/dear_player");
            public static string  ok => Get("UI/AGE_GATE/ok");
            public static string  privacy => Get("UI/AGE_GATE/privacy");
        }

        /// <summary>
        /// UI_ALLOW_NOTIFICATIONS.title reads "UI/ALLOW_NOTIFICATIONS/title". It never returns the
        /// text of the Notifications, UI_CHESTS or other title terms, because the term string fixes
        /// the category.
        /// </summary>
        public static class UI_ALLOW_NOTIFICATIONS
        {
            public static string  button => Get("UI/ALLOW_NOTIFICATIONS/button");
            public static string  description => Get("UI/ALLOW_NOTIFICATIONS/description");
            public static string  title => Get("UI/ALLOW_NOTIFICATIONS/title");
        }

        /// <summary>
        /// UI_BOSS_BAR and UI_BOSS_BAR_POPUP are separate categories, not a parent and a child,
        /// because the second term path is "UI/BOSS_BAR_POPUP" with no slash before POPUP.
        /// UI_GDPR_CONSENT_INTRO, by contrast, comes from the nested path "UI/GDPR_CONSENT/INTRO".
        /// The flattened class names look alike, and only the term strings tell the two cases
        /// apart.
        /// </summary>
        public static class UI_BOSS_BAR
        {
            public static string  complete => Get("UI/BOSS_BAR/complete");
        }

        public static class UI_BOSS_BAR_POPUP
        {
            public static string  BossPopUpContent => Get("UI/BOSS_BAR_POPUP/BossPopUpContent");
        }

        public static class UI_BUILD
        {
            public static string  BuildFTUEPopup_Body => Get("UI/BUILD/BuildFTUEPopup_Body");
        }

        public static class UI_CELEBRATION
        {
            public static string  NewJetski => Get("UI/CELEBRATION/NewJetski");
            public static string  new_jetski_part => Get("UI/CELEBRATION/new_jetski_part");
            /// <summary>
            /// The segment "upgrade available" has a space, so the property is upgrade_available.
            /// NewJetski and new_jetski_part show that casing is kept exactly as each term spells
            /// it.
            /// </summary>
            public static string  upgrade_available => Get("UI/CELEBRATION/upgrade available");
        }

        public static class UI_CHARACTER_SELECT
        {
            public static string  select => Get("UI/CHARACTER_SELECT/select");
            public static string  selected => Get("UI/CHARACTER_SELECT/selected");
            public static string  unlock_description => Get("UI/CHARACTER_SELECT/unlock_description");
        }

        public static class UI_CHEST_POPUP
        {
            public static string  powerups => Get("UI/CHEST_POPUP/powerups");
            public static string  start => Get("UI/CHEST_POPUP/start");
        }

        /// <summary>
        /// first, second and third here read "UI/CHEST_REWARD/..." terms. They are separate from
        /// the same-named members of UI_GAMEPLAY and from its _1ST to _3RD members, and each can be
        /// translated differently.
        /// </summary>
        public static class UI_CHEST_REWARD
        {
            public static string  dead => Get("UI/CHEST_REWARD/dead");
            public static string  first => Get("UI/CHEST_REWARD/first");
            public static string  second => Get("UI/CHEST_REWARD/second");
            public static string  tap => Get("UI/CHEST_REWARD/tap");
            public static string  third => Get("UI/CHEST_REWARD/third");
            public static string  upgrade => Get("UI/CHEST_REWARD/upgrade");
        }

        public static class UI_CHESTS
        {
            public static string  ChestFTUEPopup => Get("UI/CHESTS/ChestFTUEPopup");
            /// <summary>
            /// "Free Skip" has a space, which gives Free_Skip. The skip member further down reads a
            /// different term, "UI/CHESTS/skip".
            /// </summary>
            public static string  Free_Skip => Get("UI/CHESTS/Free Skip");
            public static string  choose => Get("UI/CHESTS/choose");
            public static string  cooldown => Get("UI/CHESTS/cooldown");
            public static string  empty => Get("UI/CHESTS/empty");
            public static string  free_description => Get("UI/CHESTS/free_description");
            public static string  free_title => Get("UI/CHESTS/free_title");
            public static string  open => Get("UI/CHESTS/open");
            public static string  race_available => Get("UI/CHESTS/race_available");
            public static string  race_not_enough_flags => Get("UI/CHESTS/race_not_enough_flags");
            public static string  race_title => Get("UI/CHESTS/race_title");
            public static string  skip => Get("UI/CHESTS/skip");
            public static string  title => Get("UI/CHESTS/title");
        }

        public static class UI_COUNTDOWN
        {
            /// <summary>
            /// This go and UI_TITLE.go read two separate terms, one under "UI/COUNTDOWN/" and one
            /// under "UI/TITLE/".
            /// </summary>
            public static string  go => Get("UI/COUNTDOWN/go");
        }

        public static class UI_COUPONENTRY
        {
            public static string  convert => Get("UI/COUPONENTRY/convert");
            public static string  input => Get("UI/COUPONENTRY/input");
        }

        public static class UI_CREATECLOUDSAVEDATA
        {
            public static string  continue_game => Get("UI/CREATECLOUDSAVEDATA/continue_game");
            public static string  start_new_game => Get("UI/CREATECLOUDSAVEDATA/start_new_game");
            public static string  title => Get("UI/CREATECLOUDSAVEDATA/title");
        }

        public static class UI_E_PRIVACY
        {
            /// <summary>
            /// UI_E_PRIVACY.eprivacy and UI_PRIVACY_SETTINGS.eprivacy share a member name but read
            /// different terms, so they can be changed apart from each other.
            /// </summary>
            public static string  eprivacy => Get("UI/E_PRIVACY/eprivacy");
            public static string  title => Get("UI/E_PRIVACY/title");
        }

        /// <summary>
        /// These unit terms go through the property defaults, which set applyParameters to false.
        /// Combining a number with the returned text is left to the caller, unless the caller calls
        /// Get with other arguments.
        /// </summary>
        public static class UI_FORMATTIME
        {
            public static string  number_of_hours => Get("UI/FORMATTIME/number_of_hours");
            public static string  number_of_minutes => Get("UI/FORMATTIME/number_of_minutes");
            public static string  number_of_seconds => Get("UI/FORMATTIME/number_of_seconds");
        }

        public static class UI_GAMEPLAY
        {
            /// <summary>
            /// A C# identifier cannot begin with a digit, so the segment "1ST" becomes _1ST. The
            /// leading underscore exists only in the property name; the term passed to Get is still
            /// "UI/GAMEPLAY/1ST".
            /// </summary>
            public static string  _1ST => Get("UI/GAMEPLAY/1ST");
            public static string  _2ND => Get("UI/GAMEPLAY/2ND");
            public static string  _3RD => Get("UI/GAMEPLAY/3RD");
            public static string  Collect => Get("UI/GAMEPLAY/Collect");
            public static string  Congrats => Get("UI/GAMEPLAY/Congrats");
            public static string  FTUE_Race_Finish => Get("UI/GAMEPLAY/FTUE_Race_Finish");
            public static string  OpenChests => Get("UI/GAMEPLAY/OpenChests");
            public static string  Prize => Get("UI/GAMEPLAY/Prize");
            public static string  RaceFTUE_Competitive => Get("UI/GAMEPLAY/RaceFTUE_Competitive");
            public static string  Retry => Get("UI/GAMEPLAY/Retry");
            public static string  RetryMessage => Get("UI/GAMEPLAY/RetryMessage");
            public static string  bad => Get("UI/GAMEPLAY/bad");
            public static string  first => Get("UI/GAMEPLAY/first");
            public static string  good => Get("UI/GAMEPLAY/good");
            public static string  late => Get("UI/GAMEPLAY/late");
            public static string  perfect => Get("UI/GAMEPLAY/perfect");
            public static string  second => Get("UI/GAMEPLAY/second");
            public static string  third => Get("UI/GAMEPLAY/third");
        }

        /// <summary>
        /// Only the two terms directly under "UI/GDPR_CONSENT/" are here. Its INTRO and PREF
        /// subcategories are the two classes that follow, by the rule of one class per category
        /// path.
        /// </summary>
        public static class UI_GDPR_CONSENT
        {
            public static string  learn_more => Get("UI/GDPR_CONSENT/learn_more");
            public static string  privacy => Get("UI/GDPR_CONSENT/privacy");
        }

        public static class UI_GDPR_CONSENT_INTRO
        {
            public static string  description1 => Get("UI/GDPR_CONSENT/INTRO/description1");
            public static string  description2 => Get("UI/GDPR_CONSENT/INTRO/description2");
            public static string  description3 => Get("UI/GDPR_CONSENT/INTRO/description3");
            public static string  description4 => Get("UI/GDPR_CONSENT/INTRO/description4");
            public static string  title => Get("UI/GDPR_CONSENT/INTRO/title");
        }

        public static class UI_GDPR_CONSENT_PREF
        {
            public static string  description => Get("UI/GDPR_CONSENT/PREF/description");
            public static string  learn1 => Get("UI/GDPR_CONSENT/PREF/learn1");
            public static string  learn2 => Get("UI/GDPR_CONSENT/PREF/learn2");
            public static string  manage => Get("UI/GDPR_CONSENT/PREF/manage");
            public static string  title => Get("UI/GDPR_CONSENT/PREF/title");
        }

        public static class UI_HEALTHWARNING
        {
            public static string  text => Get("UI/HEALTHWARNING/text");
            public static string  title => Get("UI/HEALTHWARNING/title");
        }

        public static class UI_INTERNETCONNECTION
        {
            public static string  description => Get("UI/INTERNETCONNECTION/description");
        }

        /// <summary>
        /// Eleven terms. max here and UI_RESULTS.max read different terms, and upgrade here is
        /// separate from UI_CHEST_REWARD.upgrade.
        /// </summary>
        public static class UI_JETSKI
        {
            public static string  JetskiFTUEPopup => Get("UI/JETSKI/JetskiFTUEPopup");
            public static string  JetskiFTUEPopup_LetsGo => Get("UI/JETSKI/JetskiFTUEPopup_LetsGo");
            public static string  New_CTA => Get("UI/JETSKI/New_CTA");
            public static string  UpgradePromptBody => Get("UI/JETSKI/UpgradePromptBody");
            public static string  UpgradePromptTitle => Get("UI/JETSKI/UpgradePromptTitle");
            public static string  info => Get("UI/JETSKI/info");
            public static string  max => Get("UI/JETSKI/max");
            public static string  remove => Get("UI/JETSKI/remove");
            public static string  title => Get("UI/JETSKI/title");
            public static string  upgrade => Get("UI/JETSKI/upgrade");
            public static string  use => Get("UI/JETSKI/use");
        }

        public static class UI_JETSKI_CUSTOMIZATION
        {
            public static string  colour1 => Get("UI/JETSKI_CUSTOMIZATION/colour1");
            public static string  colour2 => Get("UI/JETSKI_CUSTOMIZATION/colour2");
            public static string  title => Get("UI/JETSKI_CUSTOMIZATION/title");
            public static string  trail => Get("UI/JETSKI_CUSTOMIZATION/trail");
        }

        public static class UI_JETSKI_SELECT
        {
            public static string  Acceleration => Get("UI/JETSKI_SELECT/Acceleration");
            public static string  Level => Get("UI/JETSKI_SELECT/Level");
            public static string  MaxLevel => Get("UI/JETSKI_SELECT/MaxLevel");
            public static string  speed => Get("UI/JETSKI_SELECT/speed");
        }

        public static class UI_LOADING
        {
            /// <summary>
            /// UI_LOADING.loading and UI_RACEENTRY.loading are two separate terms under different
            /// categories.
            /// </summary>
            public static string  loading => Get("UI/LOADING/loading");
            public static string  localised_title => Get("UI/LOADING/localised_title");
        }

        public static class UI_LOCKED_ENVIRONMENT
        {
            public static string  unlock_description => Get("UI/LOCKED_ENVIRONMENT/unlock_description");
            public static string  unlock_now => Get("UI/LOCKED_ENVIRONMENT/unlock_now");
        }

        public static class UI_NAMEENTRY
        {
            public static string  ChangeName => Get("UI/NAMEENTRY/ChangeName");
            public static string  DefaultPlayerName => Get("UI/NAMEENTRY/DefaultPlayerName");
            public static string  Edit => Get("UI/NAMEENTRY/Edit");
            public static string  NameEntryTitle => Get("UI/NAMEENTRY/NameEntryTitle");
            /// <summary>
            /// This ok and UI_AGE_GATE.ok are separate terms, so changing one translation leaves
            /// the other as it was.
            /// </summary>
            public static string  ok => Get("UI/NAMEENTRY/ok");
        }

        /// <summary>
        /// The three NOT_ENOUGH classes do not share the same members. The coins class has missing,
        /// purchase and title; the gems class has no purchase; the spanners class has no missing.
        /// Code that handles them together cannot assume all three members exist in each.
        /// </summary>
        public static class UI_NOT_ENOUGH_COINS
        {
            public static string  missing => Get("UI/NOT_ENOUGH_COINS/missing");
            public static string  purchase => Get("UI/NOT_ENOUGH_COINS/purchase");
            public static string  title => Get("UI/NOT_ENOUGH_COINS/title");
        }

        public static class UI_NOT_ENOUGH_GEMS
        {
            public static string  missing => Get("UI/NOT_ENOUGH_GEMS/missing");
            public static string  title => Get("UI/NOT_ENOUGH_GEMS/title");
        }

        public static class UI_NOT_ENOUGH_SPANNERS
        {
            public static string  purchase => Get("UI/NOT_ENOUGH_SPANNERS/purchase");
            public static string  title => Get("UI/NOT_ENOUGH_SPANNERS/title");
        }

        public static class UI_PAUSE
        {
            public static string  give_up => Get("UI/PAUSE/give_up");
            /// <summary>
            /// no and yes here are separate from UI_RATE_ME.no and UI_RATE_ME.yes, even though both
            /// pairs look like confirm choices.
            /// </summary>
            public static string  no => Get("UI/PAUSE/no");
            public static string  yes => Get("UI/PAUSE/yes");
        }

        public static class UI_PRIVACY_SETTINGS
        {
            public static string  eprivacy => Get("UI/PRIVACY_SETTINGS/eprivacy");
            public static string  eula => Get("UI/PRIVACY_SETTINGS/eula");
            public static string  policy => Get("UI/PRIVACY_SETTINGS/policy");
            public static string  privo => Get("UI/PRIVACY_SETTINGS/privo");
        }

        public static class UI_PRIVO
        {
            /// <summary>
            /// UI_PRIVO.privo reads "UI/PRIVO/privo", which is a separate term from
            /// UI_PRIVACY_SETTINGS.privo.
            /// </summary>
            public static string  privo => Get("UI/PRIVO/privo");
            public static string  title => Get("UI/PRIVO/title");
        }

        public static class UI_QUIT
        {
            public static string  description => Get("UI/QUIT/description");
        }

        public static class UI_RACEENTRY
        {
            public static string  loading => Get("UI/RACEENTRY/loading");
            public static string  searching1 => Get("UI/RACEENTRY/searching1");
            public static string  searching2 => Get("UI/RACEENTRY/searching2");
            public static string  title => Get("UI/RACEENTRY/title");
        }

        /// <summary>
        /// This category keeps its mixed case in the term path, "UI/RaceTypes/", and the class name
        /// copies it as written. Seven race-type terms.
        /// </summary>
        public static class UI_RaceTypes
        {
            public static string  GiantRace => Get("UI/RaceTypes/GiantRace");
            public static string  HardcoreMode => Get("UI/RaceTypes/HardcoreMode");
            public static string  MarathonMode => Get("UI/RaceTypes/MarathonMode");
            public static string  MiniRace => Get("UI/RaceTypes/MiniRace");
            public static string  Normal => Get("UI/RaceTypes/Normal");
            public static string  SuperSpeed => Get("UI/RaceTypes/SuperSpeed");
            public static string  SurvivalRace => Get("UI/RaceTypes/SurvivalRace");
        }

        /// <summary>
        /// Each of the four rarities has a plain term and a term with Chest added, such as Epic and
        /// EpicChest, which makes four pairs.
        /// </summary>
        public static class UI_Rarity
        {
            public static string  Common => Get("UI/Rarity/Common");
            public static string  CommonChest => Get("UI/Rarity/CommonChest");
            public static string  Epic => Get("UI/Rarity/Epic");
            public static string  EpicChest => Get("UI/Rarity/EpicChest");
            public static string  Legendary => Get("UI/Rarity/Legendary");
            public static string  LegendaryChest => Get("UI/Rarity/LegendaryChest");
            public static string  Rare => Get("UI/Rarity/Rare");
            public static string  RareChest => Get("UI/Rarity/RareChest");
        }

        public static class UI_RATE_ME
        {
            public static string  later => Get("UI/RATE_ME/later");
            public static string  no => Get("UI/RATE_ME/no");
            public static string  title => Get("UI/RATE_ME/title");
            public static string  yes => Get("UI/RATE_ME/yes");
        }

        public static class UI_RESULTS
        {
            /// <summary>
            /// The league terms are fixed properties. Code that starts from a Characters member
            /// such as tom must map it to the matching property, such as TomsLeague, itself,
            /// because the names differ in form.
            /// </summary>
            public static string  AngelasLeague => Get("UI/RESULTS/AngelasLeague");
            public static string  BensLeague => Get("UI/RESULTS/BensLeague");
            public static string  GingersLeague => Get("UI/RESULTS/GingersLeague");
            public static string  HanksLeague => Get("UI/RESULTS/HanksLeague");
            public static string  TomsLeague => Get("UI/RESULTS/TomsLeague");
            public static string  boss_continue => Get("UI/RESULTS/boss_continue");
            public static string  max => Get("UI/RESULTS/max");
        }

        /// <summary>
        /// Twenty-six terms, the most of any class prefixed UI_. ads here is separate from
        /// UI_SHOP.ads. privacy here, in UI_AGE_GATE and in UI_GDPR_CONSENT are three separate
        /// terms. The android_login and iOS_login pairs are separate terms too, and nothing here
        /// picks one by platform.
        /// </summary>
        public static class UI_SETTINGS
        {
            public static string  GDPR_consent => Get("UI/SETTINGS/GDPR_consent");
            public static string  O7 => Get("UI/SETTINGS/O7");
            public static string  ads => Get("UI/SETTINGS/ads");
            public static string  analytics => Get("UI/SETTINGS/analytics");
            public static string  android_login_description => Get("UI/SETTINGS/android_login_description");
            public static string  android_login_title => Get("UI/SETTINGS/android_login_title");
            public static string  contact => Get("UI/SETTINGS/contact");
            public static string  country => Get("UI/SETTINGS/country");
            public static string  coupon => Get("UI/SETTINGS/coupon");
            public static string  facebook => Get("UI/SETTINGS/facebook");
            public static string  high_quality_description => Get("UI/SETTINGS/high_quality_description");
            public static string  high_quality_title => Get("UI/SETTINGS/high_quality_title");
            public static string  iOS_login_description => Get("UI/SETTINGS/iOS_login_description");
            public static string  iOS_login_title => Get("UI/SETTINGS/iOS_login_title");
            public static string  jinke_privacy => Get("UI/SETTINGS/jinke_privacy");
            public static string  login => Get("UI/SETTINGS/login");
            public static string  logout => Get("UI/SETTINGS/logout");
            public static string  music => Get("UI/SETTINGS/music");
            public static string  notifications => Get("UI/SETTINGS/notifications");
            public static string  others => Get("UI/SETTINGS/others");
            public static string  privacy => Get("UI/SETTINGS/privacy");
            public static string  reminder_sound => Get("UI/SETTINGS/reminder_sound");
            public static string  rights => Get("UI/SETTINGS/rights");
            public static string  sound => Get("UI/SETTINGS/sound");
            public static string  version => Get("UI/SETTINGS/version");
            public static string  view => Get("UI/SETTINGS/view");
        }

        public static class UI_SHOP
        {
            public static string  ads => Get("UI/SHOP/ads");
            public static string  chests => Get("UI/SHOP/chests");
            public static string  gems => Get("UI/SHOP/gems");
            public static string  restore_purchases => Get("UI/SHOP/restore_purchases");
            public static string  shop_unavailable => Get("UI/SHOP/shop_unavailable");
            public static string  title => Get("UI/SHOP/title");
        }

        public static class UI_STARTNEWGAME
        {
            public static string  description => Get("UI/STARTNEWGAME/description");
            public static string  proceed_anyway => Get("UI/STARTNEWGAME/proceed_anyway");
            public static string  title => Get("UI/STARTNEWGAME/title");
        }

        public static class UI_TITLE
        {
            public static string  TitleFTUE_Chest => Get("UI/TITLE/TitleFTUE_Chest");
            public static string  TitleFTUE_ChestLetsGo => Get("UI/TITLE/TitleFTUE_ChestLetsGo");
            public static string  TitleFTUE_LetsGo => Get("UI/TITLE/TitleFTUE_LetsGo");
            public static string  TitleFTUE_Upgrades => Get("UI/TITLE/TitleFTUE_Upgrades");
            public static string  TitleFTUE_UpgradesLetsGo => Get("UI/TITLE/TitleFTUE_UpgradesLetsGo");
            public static string  TitleFTUE_Welcome => Get("UI/TITLE/TitleFTUE_Welcome");
            /// <summary>
            /// beat_the_boss reads "UI/TITLE/beat_the_boss". It is separate from the upper-case
            /// BEAT_THE_BOSS terms in the two Race_Objectives classes, and the case difference
            /// comes from the terms themselves.
            /// </summary>
            public static string  beat_the_boss => Get("UI/TITLE/beat_the_boss");
            public static string  go => Get("UI/TITLE/go");
        }
    }
}
