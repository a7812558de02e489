/*
 * Finds the game-specific setup class by name through PosTypes, creates it with Activator on first
 * access and keeps it in a static field. Create then uses that instance to build the interface
 * manager and sequence handler, and then loads saved prefs. A missing or uncreatable class throws.
 */
using System;
using Phoenix.Gameplay;
using Phoenix.Ui;
using Phoenix.Sequence;
using Phoenix.Utilities;

namespace Phoenix.Config
{
   public class GameSetup
   {
      protected static IGameSetup instance = null;

      public static void Create()
      {
         IGameSetup
            setup = Instance;

         if (setup != null)
         {
            setup.CreateInterfaceManager();
            setup.CreateSequenceHandler();

            PosPrefsManager.LoadAtStartup();
         }
      }

      public static IGameSetup Instance
      {
         get
         {
            if (instance == null)
            {
               Type t = PosTypes.Resolve("Phoenix.ThisGame.Setup");
               if (t == null)
                  throw new Exception("Can't find class Phoenix.ThisGame.Setup");

               // Activator.CreateInstance(Type) needs a public parameterless constructor on the
               // resolved class.
               instance = (IGameSetup)Activator.CreateInstance(t);

               if (instance == null)
                  throw new Exception("Can't create class Phoenix.ThisGame.Setup");
            }

            return instance;
         }
         // Assigning here replaces the cached setup, so the next read skips the name lookup.
         set
         {
            instance = value;
         }
      }
   }
}
