/*
 * Static entry points that call static methods of the Java class up/GameServices through JNI for
 * sign-in, achievements, leaderboard scores and cloud state slots, plus plain data classes and
 * enums for values reported by the native side. Each call follows one pattern: attach the current
 * thread, push a local reference frame that the using declaration disposes when the method ends,
 * find the class, find the static method by its JNI signature, then call it with a jvalue array in
 * signature order. No class or method handle is cached, so every call repeats both lookups.
 */
using System;
using UnityEngine;

namespace AndroidPlugin
{
	/// <summary>
	/// Google Play game services of the plug-in (Java class up/GameServices): sign-in, achievements,
	/// leaderboards and the cloud state, plus the data classes RawStreamReader fills for the callbacks.
	/// </summary>
	public static class GameServices {
		private const string CN = "up/GameServices";

		/// <summary>
		/// The ()V signature takes no arguments and returns nothing, which is why the jvalue array
		/// is empty.
		/// </summary>
		public static void signIn() {
			AndroidJNI.AttachCurrentThread();
			using var frame = AndroidJNIUtils.PushLocalFrame();
			var pcls = AndroidJNI.FindClass(GameServices.CN);
			var method = AndroidJNI.GetStaticMethodID(pcls,"signIn","()V");
			AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {

			});
		}

		public static void signOut() {
			AndroidJNI.AttachCurrentThread();
			using var frame = AndroidJNIUtils.PushLocalFrame();
			var pcls = AndroidJNI.FindClass(GameServices.CN);
			var method = AndroidJNI.GetStaticMethodID(pcls,"signOut","()V");
			AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {

			});
		}

		/// <summary>
		/// The ()Z return must be read with CallStaticBooleanMethod; a call variant of another
		/// return type would not match the Java method.
		/// </summary>
		public static bool isSignedIn() {
			AndroidJNI.AttachCurrentThread();
			using var frame = AndroidJNIUtils.PushLocalFrame();
			var pcls = AndroidJNI.FindClass(GameServices.CN);
			var method = AndroidJNI.GetStaticMethodID(pcls,"isSignedIn","()Z");
			return AndroidJNI.CallStaticBooleanMethod(pcls, method, new jvalue[] {

			});
		}

		/// <summary>
		/// The C# names differ from the Java ones they call: unlock calls unlockAchievement,
		/// increment calls incrementAchievement, and show calls showAchievements.
		/// </summary>
		public static class Achievements {
			public class Achievement {
				/// <summary>
				/// Member numbers are written out, so reordering members leaves the meaning of a
				/// received number unchanged.
				/// </summary>
				public enum Type {
					TYPE_STANDARD = 0,
					TYPE_INCREMENTAL = 1
				}
				public enum State {
					STATE_UNLOCKED = 0,
					STATE_REVEALED = 1,
					STATE_HIDDEN = 2
				}
				public String id;
				public String name;
				public String description;
				public Type type;
				public State state;
				public int totalSteps;
				public int currentSteps;
			}

			/// <summary>
			/// The Java string made from id lives in the local frame and is released when the frame
			/// is disposed on return.
			/// </summary>
			public static void unlock(string id) {
				AndroidJNI.AttachCurrentThread();
				using var frame = AndroidJNIUtils.PushLocalFrame();
				var pcls = AndroidJNI.FindClass(GameServices.CN);
				var method = AndroidJNI.GetStaticMethodID(pcls,"unlockAchievement","(Ljava/lang/String;)V");
				AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
						new jvalue(){l = AndroidJNI.NewStringUTF(id)}
				});
			}

			/// <summary>
			/// Arguments follow the signature order: the String goes in jvalue.l and the int steps
			/// in jvalue.i.
			/// </summary>
			public static void increment(string id, int steps) {
				AndroidJNI.AttachCurrentThread();
				using var frame = AndroidJNIUtils.PushLocalFrame();
				var pcls = AndroidJNI.FindClass(GameServices.CN);
				var method = AndroidJNI.GetStaticMethodID(pcls,"incrementAchievement","(Ljava/lang/String;I)V");
				AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
						new jvalue(){l = AndroidJNI.NewStringUTF(id)},
						new jvalue(){i = steps}
				});
			}

			public static void show() {
				AndroidJNI.AttachCurrentThread();
				using var frame = AndroidJNIUtils.PushLocalFrame();
				var pcls = AndroidJNI.FindClass(GameServices.CN);
				var method = AndroidJNI.GetStaticMethodID(pcls,"showAchievements","()V");
				AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {

				});
			}
		}

		public static class Events {
			public class Event {
				public String id;
				public String name;
				public String description;
				public long value;
			}
		}

		public static class Requests {
			public enum Status {
				STATUS_PENDING = 0,
				STATUS_ACCEPTED = 1
			}
			/// <summary>
			/// No member is 0, so a default GameRequest.type holds a value outside the named
			/// members.
			/// </summary>
			public enum Type {
				TYPE_GIFT = 1,
				TYPE_WISH = 2
			}
			public class GameRequest {
				public Status status;
				public Type type;
				public String requestId;
				public long creationTimestamp;
				public long expirationTimestamp;
				public byte[] data;
				public bool mine;
			}
		}

		/// <summary>
		/// showAll calls the Java method showLeaderboards, whose name differs from the C# one.
		/// </summary>
		public static class Leaderboards {
			public class Score {
				public String displayRank;
				public String displayScore;
				public String scoreHolderDisplayName;
				public String scoreHolderHiResImageUrl;
				public String scoreHolderIconImageUrl;
				public String scoreTag;
				public long timestampMillis;
				public bool mine;
			}

			/// <summary>
			/// J in the signature is a Java long, so the score travels in the 64-bit jvalue.j
			/// field.
			/// </summary>
			public static void submitScore(string leaderboardId, long score) {
				AndroidJNI.AttachCurrentThread();
				using var frame = AndroidJNIUtils.PushLocalFrame();
				var pcls = AndroidJNI.FindClass(GameServices.CN);
				var method = AndroidJNI.GetStaticMethodID(pcls,"submitScore","(Ljava/lang/String;J)V");
				AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
						new jvalue(){l = AndroidJNI.NewStringUTF(leaderboardId)},
						new jvalue(){j = score}
				});
			}

			public static void showAll() {
				AndroidJNI.AttachCurrentThread();
				using var frame = AndroidJNIUtils.PushLocalFrame();
				var pcls = AndroidJNI.FindClass(GameServices.CN);
				var method = AndroidJNI.GetStaticMethodID(pcls,"showLeaderboards","()V");
				AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {

				});
			}
		}

		public static class Quests {
			public class Quest {
				/// <summary>
				/// Quest and Milestone states start at 1, so 0 names no state.
				/// </summary>
				public enum State {
					STATE_UPCOMING = 1,
					STATE_OPEN = 2,
					STATE_ACCEPTED = 3,
					STATE_COMPLETED = 4,
					STATE_EXPIRED = 5,
					STATE_FAILED = 6
				}
				public String id;
				public String name;
				public String description;
				public int type;
				public State state;
				public bool isEndingSoon;
				public long startTimeStamp;
				public long endTimeStamp;
				public long acceptedTimeStamp;
				public Milestone currentMilestone;
			}

			public class Milestone {
				public enum State {
					STATE_NOT_STARTED = 1,
					STATE_NOT_COMPLETED = 2,
					STATE_COMPLETED_NOT_CLAIMED = 3,
					STATE_CLAIMED = 4
				}
				public String milestoneId;
				public String eventId;
				public State state;
				public long targetProgress;
				public long currentProgress;
				public byte[] reward;
			}
		}

		public static class Nearby {
			/// <summary>
			/// The native side may send values that are not listed here.
			/// </summary>
			public enum Status {
				DISCONNECTED = 0,
				CONNECTING = 1,
				CONNECTED = 2
			}
		}

		/// <summary>
		/// Cloud state slots by key. load answers with GameServices_onStateLoaded(status, key, data).
		/// </summary>
		public static class AppState {
			/// <summary>
			/// The key goes in jvalue.i to match the (I)V signature; nothing is returned here.
			/// </summary>
			public static void load(int stateKey) {
				AndroidJNI.AttachCurrentThread();
				using var frame = AndroidJNIUtils.PushLocalFrame();
				var pcls = AndroidJNI.FindClass(GameServices.CN);
				var method = AndroidJNI.GetStaticMethodID(pcls,"loadState","(I)V");
				AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
						new jvalue(){i = stateKey}
				});
			}

			/// <summary>
			/// ToByteArray copies data into a new Java byte array that matches [B in the signature
			/// and is passed in jvalue.l.
			/// </summary>
			public static void update(int stateKey, byte[] data) {
				AndroidJNI.AttachCurrentThread();
				using var frame = AndroidJNIUtils.PushLocalFrame();
				var pcls = AndroidJNI.FindClass(GameServices.CN);
				var method = AndroidJNI.GetStaticMethodID(pcls,"updateState","(I[B)V");
				AndroidJNI.CallStaticVoidMethod(pcls, method, new jvalue[] {
						new jvalue(){i = stateKey},
						new jvalue(){l = AndroidJNI.ToByteArray(data)}
				});
			}
		}
	}
} // namespace
