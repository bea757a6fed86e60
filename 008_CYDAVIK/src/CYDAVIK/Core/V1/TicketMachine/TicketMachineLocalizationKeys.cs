/*
 * Localization keys for ticket machine labels. Each key string is identical to the default text in
 * its Translation attribute, so the key also serves as the source text.
 */
using Core.Localization.LinguaFranca.Runtime;

namespace CYDAVIK.Core.V1.TicketMachine
{
	public class TicketMachineLocalizationKeys
	{
		/// <summary>
		/// Each attribute passes the default text plus two null arguments. If a key string changes,
		/// its attribute text must change with it, or the key will no longer equal the text.
		/// </summary>
		[Translation("Favorite", null, null)]
		public const string FAVORITE_TEXT_KEY = "Favorite";
		[Translation("Favorites", null, null)]
		public const string FAVORITES_TEXT_KEY = "Favorites";
		[Translation("This activity has been added to your favorites.", null, null)]
		public const string FAVORITES_ACTIVITY_ADDED_TEXT_KEY = "This activity has been added to your favorites.";
		[Translation("Go Shopping!", null, null)]
		public const string GO_SHOPPING_TEXT_KEY = "Go Shopping!";
		[Translation("Learning Path", null, null)]
		public const string LEARNING_PATH_TEXT_KEY = "Learning Path";
		[Translation("Continue", null, null)]
		public const string CONTINUE_TEXT_KEY = "Continue";
		[Translation("Play Again", null, null)]
		public const string PLAY_AGAIN_TEXT_KEY = "Play Again";
		/// <summary>
		/// This key holds a {0} placeholder, so callers must format the looked-up text with a value
		/// such as a ticket count.
		/// </summary>
		[Translation("{0} Ticket Earned", null, null)]
		public const string TICKETS_EARNED_TEXT_KEY = "{0} Ticket Earned";
		[Translation("More Games", null, null)]
		public const string MORE_GAMES_TEXT_KEY = "More Games";
		[Translation("More Puzzles", null, null)]
		public const string MORE_PUZZLES_TEXT_KEY = "More Puzzles";
		[Translation("More Art", null, null)]
		public const string MORE_ART_TEXT_KEY = "More Art";
		[Translation("More Books", null, null)]
		public const string MORE_BOOKS_TEXT_KEY = "More Books";
		[Translation("More Songs", null, null)]
		public const string MORE_SONGS_TEXT_KEY = "More Songs";
	}
}
