using Zenject;

namespace PC.SaveLoad
{
	/// <summary>
	/// The manager of the save slots; its state makes and checks the manual save names and saves through
	/// the game manager.
	/// </summary>
	public class PCSaveSlotsManager : PCManagerWithState<PCSaveSlotsManagerState>
	{
		[Inject]
		void Construct(IGameManager gameManager) => State.GameManager = gameManager;
	}
}
