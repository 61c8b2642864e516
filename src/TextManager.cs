/// <summary>
/// Every text the game shows: button labels, dialog titles and descriptions, status names and the
/// toast messages, which carry their values.
/// </summary>
public static class TextManager {

	/// <summary>
	/// Labels for dialog buttons, turned into text by GetButtonText; GameMenuScrollView uses YES,
	/// NO and WATCH for its return and crystal dialogs.
	/// </summary>
	public enum Button {
		YES,
		NO,
		CANCEL,
		DELETE,
		USE,
		HAVE_ON,
		HAVE_OFF,
		WATCH,
		Review_Yes,
		Review_No,
		Review_Ok,
		Review_not_really,
	}

	/// <summary>
	/// The wizard's tips follow Wizard in order: Wizard + n is tip n (SaveData keeps n at 1 to 8).
	/// </summary>
	public enum Message {
		/// <summary>
		/// Each value keys both a title in GetMessageTitle and a description in
		/// GetMessageDescription, so a new entry needs a case in both, or it shows as an empty
		/// string.
		/// </summary>
		Welcom,
		Review1,
		Review2,
		Review3,
		Dialog_Get_100Coin,
		Push,
		Return_Dungeon,
		Restore_OK,
		Restore_NG,
		T_Dif,
		T_Setting,
		T_Mail,
		T_Crystal,
		T_Item,
		T_Magic,
		T_Status,
		T_Shop,
		T_Skill,
		/// <summary>
		/// Tips1 to Tips8 must stay directly after Wizard and in this order; an entry put between
		/// them would shift which tip Wizard + n reaches.
		/// </summary>
		Wizard,
		Tips1,
		Tips2,
		Tips3,
		Tips4,
		Tips5,
		Tips6,
		Tips7,
		Tips8,
		/// <summary>
		/// The OK and NG pair share one title and differ in their description; ShowReturnDialog
		/// picks OK when the hero holds at least the crystal cost, and NG otherwise.
		/// </summary>
		Return_Town_OK,
		Return_Town_NG,
		Dialog_Get_Crystal,
	}

	/// <summary>
	/// Inside TextManager this enum hides the Status class, so code here that means the stats class
	/// has to write global::Status.
	/// </summary>
	public enum Status {
		Attack,
		Defense,
		Speed,
		M_Attack,
		M_Defense,
		Shield,
	}

	/// <summary>
	/// Every Button value has a case, so only a value cast from an int outside the enum reaches the
	/// empty string at the end.
	/// </summary>
	public static string GetButtonText(Button b){
		switch (b) {
		case Button.YES: return "Yes";
		case Button.NO: return "No";
		case Button.CANCEL: return "Cancel";
		case Button.DELETE: return "Discard";
		case Button.USE: return "Use";
		case Button.HAVE_ON: return "Equip";
		case Button.HAVE_OFF: return "Unequip";
		case Button.WATCH: return "Watch";
		case Button.Review_Yes: return "Yes!";
		case Button.Review_No: return "No thanks";
		case Button.Review_Ok: return "OK";
		case Button.Review_not_really: return "Not really";
		}
		return string.Empty;
	}

	/// <summary>
	/// Several messages share a title: both Restore entries, both Return_Town entries, and "Mail"
	/// for Dialog_Get_100Coin, T_Mail and Dialog_Get_Crystal.
	/// </summary>
	public static string GetMessageTitle(Message m){
		switch (m) {
		case Message.Welcom: return "Welcome!";
		case Message.Review1: return "Enjoying the game?";
		case Message.Review2: return "Thank you!";
		case Message.Review3: return "Help us improve";
		case Message.Dialog_Get_100Coin: return "Mail";
		case Message.Push: return "The dungeon awaits";
		case Message.Return_Dungeon: return "You have fallen";
		case Message.Restore_OK: return "Restore purchases";
		case Message.Restore_NG: return "Restore purchases";
		case Message.T_Dif: return "Difficulty";
		case Message.T_Setting: return "Settings";
		case Message.T_Mail: return "Mail";
		case Message.T_Crystal: return "Crystals";
		case Message.T_Item: return "Items";
		case Message.T_Magic: return "Magic";
		case Message.T_Status: return "Status";
		case Message.T_Shop: return "Shop";
		case Message.T_Skill: return "Skills";
		case Message.Wizard: return "Wizard";
		case Message.Tips1: return "Wizard's tip 1";
		case Message.Tips2: return "Wizard's tip 2";
		case Message.Tips3: return "Wizard's tip 3";
		case Message.Tips4: return "Wizard's tip 4";
		case Message.Tips5: return "Wizard's tip 5";
		case Message.Tips6: return "Wizard's tip 6";
		case Message.Tips7: return "Wizard's tip 7";
		case Message.Tips8: return "Wizard's tip 8";
		case Message.Return_Town_OK: return "Return to town";
		case Message.Return_Town_NG: return "Return to town";
		case Message.Dialog_Get_Crystal: return "Mail";
		}
		return string.Empty;
	}

	/// <summary>
	/// Only the two Return_Town descriptions carry format slots; the others are shown as they are,
	/// as ShowAdDialog does with Dialog_Get_Crystal.
	/// </summary>
	public static string GetMessageDescription(Message m){
		switch (m) {
		case Message.Welcom: return "Welcome, adventurer! Would you like to watch the tutorials first?";
		case Message.Review1: return "Are you enjoying the game?";
		// The coin amounts in these texts are written into the strings, not read from any value,
		// so they stay as they are whatever reward is actually given.
		case Message.Review2: return "Glad to hear it! Would you rate the game on the store? You will receive 500 coins.";
		case Message.Review3: return "Sorry to hear that. Would you tell us in a review what we could do better? You will receive 500 coins.";
		case Message.Dialog_Get_100Coin: return "A letter has arrived. Watch a short ad to receive 300 coins?";
		case Message.Push: return "Your hero is waiting for you in the dungeon.";
		case Message.Return_Dungeon: return "Watch an ad to return to town keeping half of your coins and books? Otherwise everything you carry is lost.";
		case Message.Restore_OK: return "Your purchases have been restored.";
		case Message.Restore_NG: return "No purchases could be restored.";
		case Message.T_Dif: return "You have reached the end of the dungeon! You can now change the difficulty in the settings.";
		case Message.T_Setting: return "In the settings you can change the game speed, music, sound effects, arrow keys or swipes, and the camera zoom.";
		case Message.T_Mail: return "Mail has arrived. Open it to receive a reward.";
		case Message.T_Crystal: return "You have enough crystals to return to town. Tap the crystal button to go back keeping everything you carry.";
		// The bag size of 30 is literal text here and in Tips1, in the same way as the coin
		// amounts.
		case Message.T_Item: return "You picked up an item. Open the item menu to use, equip or discard it. Your bag holds 30 things.";
		case Message.T_Magic: return "You know a spell. Open the magic menu to cast it; every spell costs MP.";
		case Message.T_Status: return "The status panel shows your level, HP, MP and your strengths.";
		case Message.T_Shop: return "You have coins to spend. Buy items and equipment at the shop.";
		case Message.T_Skill: return "Books you find in the dungeon buy skills and spells.";
		case Message.Wizard: return "Come back and talk to me. I know a thing or two about the dungeon.";
		case Message.Tips1: return "Step onto an item to pick it up. Coins, books and crystals take no room; everything else goes into your bag, which holds 30 things.";
		case Message.Tips2: return "A chest won't open while your bag is full. Small chests are trapped most often; large ones hold the best equipment.";
		case Message.Tips3: return "Bring the books you find back to town. They buy skills and spells.";
		case Message.Tips4: return "Gather enough crystals and they will carry you back to town with everything you hold.";
		case Message.Tips5: return "If you fall in the dungeon, all that you carry is lost. Don't push your luck.";
		case Message.Tips6: return "Monsters move each time you take a step. Think before you walk.";
		case Message.Tips7: return "Beyond the tenth floor some floors are dark. Keep your wits about you.";
		case Message.Tips8: return "A surrogate book takes a deadly blow in your place, once.";
		// ShowReturnDialog fills {0} with GetUseCrystalCount(), so with its 5 this reads "Use 5
		// crystals to go back to town with everything you carry?".
		case Message.Return_Town_OK: return "Use {0} crystals to go back to town with everything you carry?";
		// {0} is the cost and {1} the hero's crystals: holding 3 gives "Going back to town needs 5
		// crystals. You have 3."; string.Format called with fewer than two values throws a
		// FormatException.
		case Message.Return_Town_NG: return "Going back to town needs {0} crystals. You have {1}.";
		case Message.Dialog_Get_Crystal: return "Watch an ad to receive crystals?";
		}
		return string.Empty;
	}

	/// <summary>
	/// Display names of the stats, keyed by the nested Status enum and not by the fields of the
	/// Status class.
	/// </summary>
	public static string GetStatus(Status s){
		switch (s) {
		case Status.Attack: return "Attack";
		case Status.Defense: return "Defense";
		case Status.Speed: return "Speed";
		case Status.M_Attack: return "Magic attack";
		case Status.M_Defense: return "Magic defense";
		case Status.Shield: return "Shield";
		}
		return string.Empty;
	}

	/// <summary>
	/// The name comes first and the amount second: ("Slime", 12) gives "Slime took 12 damage.".
	/// </summary>
	public static string DamegeMessage(string name, int damage){
		return string.Format ("{0} took {1} damage.", name, damage);
	}

	/// <summary>
	/// The other direction, when the named one hits the hero: ("Slime", 12) gives "Slime dealt you
	/// 12 damage.".
	/// </summary>
	public static string ReceiveDamegeMessage(string name, int damage){
		return string.Format ("{0} dealt you {1} damage.", name, damage);
	}

	/// <summary>
	/// Both this and GetItemMessage show the name_u field, so items and equipment read alike in the
	/// toast.
	/// </summary>
	public static string GetEquipmentMessage(Equipment e){
		return string.Format ("You got {0}.", e.name_u);
	}

	public static string GetItemMessage(Item i){
		return string.Format ("You got {0}.", i.name_u);
	}

	/// <summary>
	/// The count is written in as given: 300 gives "You got 300 coins.".
	/// </summary>
	public static string GetCoinMessage(int coin){
		return string.Format ("You got {0} coins.", coin);
	}

	public static string GetBookMessage(){
		return "You got a book.";
	}

	public static string GetCrystalMessage(){
		return "You got a crystal.";
	}

	public static string GetItemLimitMessage(){
		return "Your bag is full.";
	}

	public static string UseSurrogateBook(){
		return "The surrogate book took the blow in your place!";
	}

	/// <summary>
	/// The five trap texts, 01 to 05, take no values, so nothing is formatted into them.
	/// </summary>
	public static string GetTrapMessage01(){
		return "A trap! Your HP dropped to 1.";
	}

	public static string GetTrapMessage02(){
		return "A trap! You are in a panic.";
	}

	public static string GetTrapMessage03(){
		return "A trap! You are poisoned.";
	}

	public static string GetTrapMessage04(){
		return "A trap! Your MP was drained.";
	}

	public static string GetTrapMessage05(){
		return "A trap! You lost half of your HP.";
	}

	/// <summary>
	/// Fixed texts with no arguments, like every method from here to the end of the class.
	/// </summary>
	public static string Kando(){
		return "You are deeply moved! HP and MP are fully restored.";
	}

	public static string NoEffect(){
		return "It had no effect.";
	}

	public static string CanNotUse(){
		return "This item can't be used.";
	}

	public static string RicopinMessage(){
		return "The darkness lifts from the dungeon.";
	}

	public static string RicopinMessage2(){
		return "Nothing seems to happen.";
	}
}
