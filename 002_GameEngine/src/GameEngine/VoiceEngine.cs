using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

using Xen;
using Xen.Ex.Graphics;

namespace GameEngine
{
	 /// <summary>
	 /// Represents an audio engine which uses Xact to play
	 /// in game audio.
	 /// 
	 /// Audio from Xact is an efficient way to play
	 /// audio.
	 /// </summary>
	 public class VoiceEngine : IUpdate
	 {
		  /// <summary>
		  /// Initializes a new instance of the <see cref="VoiceEngine"/> class.
		  /// </summary>
		  public VoiceEngine()
		  {

		  }

		  /// <summary>
		  /// Perform the update.
		  /// </summary>
		  /// <param name="state">The update state.</param>
		  /// <returns></returns>
		  public UpdateFrequency Update(UpdateState state)
		  {
				// Immediate is requested here, whereas GameObject and PhysicsEngine return Medium.
				return UpdateFrequency.Immediate;
		  }
	 }
}
