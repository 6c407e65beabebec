/*
 * Decodes the binary payloads PrivateHandler receives, wrapping the decoded bytes in a
 * MemoryStream and reading fields strictly in sequence from the current position. Integers are
 * little-endian; strings and byte arrays are an int32 length followed by that many bytes, strings
 * decoded as UTF-8. The typed readers build game-service records by calling the primitive readers
 * in a fixed order, which must match the writer byte for byte. Reading past the end does not throw
 * for integers: ReadByte then returns -1, which turns the value into -1.
 */
using System;
using System.Text;
using System.IO;

namespace AndroidPlugin {

	/// <summary>
	/// Extends MemoryStream, so Position and Length are the stream's own and advance with each
	/// read.
	/// </summary>
	internal class RawStreamReader : MemoryStream {
		public RawStreamReader(byte[] input) : base(input) {}

		/// <summary>
		/// Throws FormatException for input that is not valid base64.
		/// </summary>
		public RawStreamReader(String base64) : base(Convert.FromBase64String(base64)) {}

		public bool ReadBoolean() { return ReadByte()!=0; }

		/// <summary>
		/// Returns -1 at end of stream instead of throwing.
		/// </summary>
		public int Read() { return ReadByte(); }
		
		public Int16 ReadInt16() {
			// Little-endian: bytes 34 12 give 0x1234. The cast to Int16 keeps the low 16 bits, so
			// FF FF gives -1.
			int ub1 = ReadByte() & 0xff;
			int ub2 = (ReadByte() << 8);
			return (Int16) ((ub1) | (ub2));
		}
		
		/// <summary>
		/// Example: bytes 01 02 00 00 give 0x0201 = 513. At end of stream each ReadByte is -1, the
		/// shifted -1 fills the high bits, and the result is -1, so a missing count makes the
		/// callers' loops run zero times.
		/// </summary>
		public Int32 ReadInt32() {
			int ub1 = ReadByte() & 0xff;
			int ub2 = (ReadByte() << 8);
			int ub3 = (ReadByte() << 16);
			int ub4 = (ReadByte() << 24);
			return ((ub1) | (ub2) | (ub3) | (ub4));
		}

		/// <summary>
		/// Two little-endian 32-bit halves, low half first.
		/// </summary>
		public Int64 ReadInt64() {
			int ub1 = ReadByte() & 0xff;
			int ub2 = (ReadByte() << 8);
			int ub3 = (ReadByte() << 16);
			int ub4 = (ReadByte() << 24);
			int ub5 = ReadByte() & 0xff;
			int ub6 = (ReadByte() << 8);
			int ub7 = (ReadByte() << 16);
			int ub8 = (ReadByte() << 24);
			// Casting through UInt32 keeps the halves' bits as raw bits, so a high byte of 0x80 or
			// more in the low half does not spill sign bits into the high half.
			UInt32 low = (UInt32) ((ub1) | (ub2) | (ub3) | (ub4));
			UInt32 high = (UInt32) ((ub5) | (ub6) | (ub7) | (ub8));
			return (Int64)(((UInt64)high << 32) | (UInt64)low);
		}
		
		public UInt64 ReadUInt64() {
			int ub1 = ReadByte() & 0xff;
			int ub2 = (ReadByte() << 8);
			int ub3 = (ReadByte() << 16);
			int ub4 = (ReadByte() << 24);
			int ub5 = ReadByte() & 0xff;
			int ub6 = (ReadByte() << 8);
			int ub7 = (ReadByte() << 16);
			int ub8 = (ReadByte() << 24);
			UInt32 low = (UInt32) ((ub1) | (ub2) | (ub3) | (ub4));
			UInt32 high = (UInt32) ((ub5) | (ub6) | (ub7) | (ub8));
			return ((UInt64)high << 32) | (UInt64)low;
		}

		/// <summary>
		/// A length of zero or less, including -1 from an exhausted stream, yields String.Empty
		/// rather than throwing.
		/// </summary>
		public String ReadString() {
			Int32 len = ReadInt32();
			if (len > 0) {
				// Checked before allocating, so a length larger than the remaining bytes throws
				// EndOfStreamException instead of creating an oversized buffer.
				if (len > Length - Position)
					throw new EndOfStreamException();
				byte[] buffer = new byte[len];
				Read(buffer, 0, len);
				return Encoding.UTF8.GetString(buffer);
			}
			return String.Empty;
		}

		/// <summary>
		/// Example: bytes 03 00 00 00 0A 0B 0C return a three-byte array and advance Position by 7.
		/// </summary>
		public byte[] ReadByteArray() {
			Int32 len = ReadInt32();
			return ReadBytes(len);
		}

		/// <summary>
		/// Returns null, not an empty array, when size is zero or negative; callers receive that
		/// null unchanged.
		/// </summary>
		public byte[] ReadBytes(int size) {
			if (size > 0) {
				if (size > Length - Position)
					throw new EndOfStreamException();
				byte[] buffer = new byte[size];
				Read(buffer, 0, size);
				return buffer;
			}
			return null;
		}
		
		public Alerts.Alert ReadAlert() {
			Alerts.Alert alert = new Alerts.Alert();
			alert.time = ReadInt64();
			alert.title = ReadString();
			alert.content = ReadString();
			alert.trackPage = ReadString();
			return alert;
		}

		public GameServices.Achievements.Achievement ReadAchievement() {
			GameServices.Achievements.Achievement achievement = new GameServices.Achievements.Achievement();
			achievement.id = ReadString();
			achievement.name = ReadString();
			achievement.description = ReadString();
			achievement.type = (GameServices.Achievements.Achievement.Type) ReadInt32();
			achievement.state = (GameServices.Achievements.Achievement.State) ReadInt32();
			// The two step fields exist in the data only for incremental achievements; for other
			// types they are not read, so the next record starts right after state.
			if (achievement.type == GameServices.Achievements.Achievement.Type.TYPE_INCREMENTAL) {
				achievement.totalSteps = ReadInt32();
				achievement.currentSteps = ReadInt32();
			}
			return achievement;
		}

		public GameServices.Events.Event ReadEvent() {
			GameServices.Events.Event evt = new GameServices.Events.Event();
			evt.id = ReadString();
			evt.name = ReadString();
			evt.description = ReadString();
			evt.value = ReadInt64();
			return evt;
		}
		
		public GameServices.Requests.GameRequest ReadGameRequest() {
			GameServices.Requests.GameRequest request = new GameServices.Requests.GameRequest();
			request.status = (GameServices.Requests.Status) ReadInt32();
			request.type = (GameServices.Requests.Type) ReadInt32();
			request.requestId = ReadString();
			request.creationTimestamp = ReadInt64();
			request.expirationTimestamp = ReadInt64();
			request.data = ReadByteArray();
			request.mine = ReadBoolean();
			return request;
		}
		
		public GameServices.Leaderboards.Score ReadScore() {
			GameServices.Leaderboards.Score score = new GameServices.Leaderboards.Score();
			score.displayRank = ReadString();
			score.displayScore = ReadString();
			score.scoreHolderDisplayName = ReadString();
			score.scoreHolderHiResImageUrl = ReadString();
			score.scoreHolderIconImageUrl = ReadString();
			score.scoreTag = ReadString();
			score.timestampMillis = ReadInt64();
			score.mine = ReadBoolean();
			return score;
		}

		/// <summary>
		/// Each quest is followed in the data by exactly one milestone, read inline and stored as
		/// currentMilestone.
		/// </summary>
		public GameServices.Quests.Quest ReadQuest() {
			GameServices.Quests.Quest quest = new GameServices.Quests.Quest();
			quest.id = ReadString();
			quest.name = ReadString();
			quest.description = ReadString();
			quest.type = ReadInt32();
			quest.state = (GameServices.Quests.Quest.State) ReadInt32();
			quest.isEndingSoon = ReadBoolean();
			quest.startTimeStamp = ReadInt64();
			quest.endTimeStamp = ReadInt64();
			quest.acceptedTimeStamp  = ReadInt64();
			GameServices.Quests.Milestone milestone = new GameServices.Quests.Milestone();
			milestone.milestoneId = ReadString();
			milestone.eventId = ReadString();
			milestone.state = (GameServices.Quests.Milestone.State) ReadInt32();
			milestone.targetProgress = ReadInt64();
			milestone.currentProgress = ReadInt64();
			milestone.reward  = ReadByteArray();
			quest.currentMilestone = milestone;
			return quest;
		}
	}
} // namespace
