using System;
using NetEngine.utils;

namespace NetEngine.session
{
	/// <summary>
	/// tcp message
	/// header[msgType,userId,messageIndex]
	/// body[n]
	/// </summary>
	public abstract class TMessage
	{
        protected TMessage() { }
        /// <summary>
        /// Header layout: one type byte, then userId and msgIdx. Subclasses put their own fields
        /// only in payload.
        /// </summary>
        public MessageType msgType;
		public int userId;
		public int msgIdx;
		public byte[] payload;

		/// <summary>
		/// Fills this instance and returns it. rawData must start at the type byte and hold at
		/// least 9 bytes; payload gets the rest, which may be empty.
		/// </summary>
		public virtual TMessage fromByte(byte[] rawData){
			TMessage message = this;
			int pos = 0;
			// Enum.ToObject accepts any byte, even one with no named MessageType value.
			message.msgType = (MessageType)Enum.ToObject(typeof(MessageType),rawData[pos]);pos++;

			message.userId = BinUtils.toIntValue(rawData, pos);pos=pos+4;
			message.msgIdx = BinUtils.toIntValue(rawData, pos);pos = pos + 4;

			message.payload = new byte[rawData.Length-pos]; //剩余长度
			Array.Copy(rawData, pos, message.payload, 0, message.payload.Length);
			return message;
		}

		/// <summary>
		/// Must write the same order fromByte reads: type, userId, msgIdx, payload. With a null
		/// payload only the header is written.
		/// </summary>
		public virtual byte[] toBytes(){
			ByteBuffer buf = new ByteBuffer ();
			buf.writeByte ((byte)this.msgType);
			buf.writeInt (this.userId);
			buf.writeInt (this.msgIdx);
			if (payload != null)
				buf.writeBytes (payload);
			return buf.toArray ();
		}

		public override string ToString ()
		{
			return "Type:" + msgType.ToString() + ", userId:" + userId + ", index:" + msgIdx;
		}
	}

	public class LogonRequest:TMessage{
        public LogonRequest()
        {
            this.msgType = MessageType.LogonRequest;
        }
	}

	public class LogonReply:TMessage{
        public LogonReply()
        {
            this.msgType = MessageType.LogonReply;
        }
	}

	public class LogoutRequest:TMessage{
        public LogoutRequest()
        {
            this.msgType = MessageType.LogoutRequest;
        }
	}

	public class LogoutReply:TMessage{
        public LogoutReply()
        {
            this.msgType = MessageType.LogoutReply;
        }
	}

	public class Request:TMessage{
		public int opCodeLength;
		public byte[] opCode;
		public byte[] message;

        public Request()
        {
            this.msgType = MessageType.Request;
        }

		/// <summary>
		/// Payload layout: a 1-byte opcode length, the opcode, then message takes all remaining
		/// bytes. With length 0, opCode is not assigned.
		/// </summary>
		public override TMessage fromByte (byte[] rawData)
		{
			TMessage baseResult = base.fromByte (rawData);

			ByteBuffer buf = new ByteBuffer (this.payload);
			this.opCodeLength = buf.readByte();
			if (this.opCodeLength != 0)
				this.opCode = buf.readBytes (this.opCodeLength);
			this.message = buf.remainData();
			return baseResult;
		}

		public override byte[] toBytes ()
		{
			ByteBuffer buf = new ByteBuffer ();
			// opCode and message must be non-null, and opCode at most 255 bytes, since its length
			// is stored in one byte.
			this.opCodeLength = opCode.Length;
			buf.writeByte ((byte)this.opCodeLength);
			if (this.opCodeLength != 0)
				buf.writeBytes (this.opCode);
			buf.writeBytes (this.message);
			// payload is rebuilt before base.toBytes, which adds the header and copies payload
			// after it.
			this.payload = buf.toArray ();

			return base.toBytes ();
		}

	}

	public class Response:TMessage{
        public Response()
        {
            this.msgType = MessageType.Response;
        }
	}

	public class Unsubscribe:TMessage{
        public Unsubscribe()
        {
            this.msgType = MessageType.Unsubscribe;
        }
	}

	public class Subscribe:TMessage{
        public Subscribe()
        {
            this.msgType = MessageType.Subscribe;
        }
	}

	public class Publish:TMessage{
		public int senderID;
		public long sequence;
		public short topicLength;
		public byte[] topic;
		public byte[] message;

        public Publish()
        {
            this.msgType = MessageType.Publish;
        }

		public override TMessage fromByte (byte[] rawData)
		{
			TMessage baseResult = base.fromByte (rawData);

			ByteBuffer buf = new ByteBuffer (this.payload);
            
            // Payload order: senderID, sequence, a short topic length, the topic, then message as
            // the remainder. It must match toBytes.
            this.senderID = buf.readInt();
            this.sequence = buf.readLong();
			this.topicLength = buf.readShort();
			this.topic = buf.readBytes (this.topicLength);
			this.message = buf.remainData();
			return baseResult;
		}

		public override byte[] toBytes ()
		{
			ByteBuffer buf = new ByteBuffer ();
			// The length is stored as a short, so topic must be at most 32767 bytes.
			this.topicLength = (short)topic.Length;

            buf.writeInt(senderID);
            buf.writeLong(sequence);
			buf.writeShort (this.topicLength);
			buf.writeBytes (this.topic);
			buf.writeBytes (this.message);
			this.payload = buf.toArray ();

			return base.toBytes ();
		}
	}
	
	public class ResendRequest:TMessage{
		public long from;
		public long to;
		public short topicLength;
		public byte[] topic;

        public ResendRequest()
        {
            this.msgType = MessageType.ResendRequest;
        }

		public override TMessage fromByte (byte[] rawData)
		{
			TMessage baseResult = base.fromByte (rawData);
			
			ByteBuffer buf = new ByteBuffer (this.payload);
			
            // Payload order: from, to, short topic length, topic. Nothing after the topic is read.
            this.from = buf.readLong();
			this.to = buf.readLong();
			this.topicLength = buf.readShort();
			this.topic = buf.readBytes (this.topicLength);
			return baseResult;
		}
		
		public override byte[] toBytes ()
		{
			ByteBuffer buf = new ByteBuffer ();
			this.topicLength = (short)topic.Length;
			
            buf.writeLong(from);
            buf.writeLong(to);
			buf.writeShort (this.topicLength);
			buf.writeBytes (this.topic);
			this.payload = buf.toArray ();
			
			return base.toBytes ();
		}
	}

	public class ResendResponse:TMessage{
		public short topicLen;
		public byte[] topic;
		public System.Collections.Generic.List<QMessage> historyMsg = new System.Collections.Generic.List<QMessage>();

        public ResendResponse()
        {
            this.msgType = MessageType.ResendResponse;
        }

		public override TMessage fromByte (byte[] rawData)
		{
			TMessage baseResult = base.fromByte (rawData);
			ByteBuffer byteBuffer = new ByteBuffer(this.payload);
			this.topicLen = byteBuffer.readShort();
			this.topic = new byte[this.topicLen];
			byteBuffer.readBytes(this.topic,0,this.topicLen);
			// Each history entry is an int length covering the 8-byte sequence plus the message,
			// then the sequence, then the message. A 5-byte message has length 13.
			while(byteBuffer.remainSize()>0){
				int length = byteBuffer.readInt();
				if (length < 8)
					throw new FormatException("Invalid history message length: " + length);
				long sequenceId = byteBuffer.readLong();
				if (length - 8 > byteBuffer.remainSize())
					throw new FormatException("History message length exceeds payload: " + length);
				byte[] message = new byte[length - 8];
				byteBuffer.readBytes(message, 0, message.Length);
				
				QMessage res = new QMessage();
				res.sequence = sequenceId;
				res.message = message;
				this.historyMsg.Add(res);
			}
			return baseResult;
		}

		public override byte[] toBytes ()
		{
			ByteBuffer buf = new ByteBuffer ();
			buf.writeShort((short)this.topic.Length);
			buf.writeBytes(this.topic);
			foreach (QMessage resendMessage in this.historyMsg) {
				// The 8 counts the sequence long, matching the length - 8 used when reading.
				buf.writeInt( 8 + resendMessage.message.Length);
				buf.writeLong(resendMessage.sequence);
				buf.writeBytes(resendMessage.message);
			}
			this.payload = buf.toArray ();
			
			return base.toBytes ();
		}
	}

	public class QMessage
	{
		public long sequence;
		public byte[] message;
	}
	
	public class RoomMsg:TMessage{
		public int roomID;
		public int senderID;
		public int receiverID;
		public int opCodeLength;
		public byte[] opCode;
		public byte[] message;

        public RoomMsg()
        {
            this.msgType = MessageType.RoomMsg;
        }

		public override TMessage fromByte (byte[] rawData)
		{
			TMessage baseResult = base.fromByte (rawData);

			// Payload order: roomID, senderID, receiverID, a 1-byte opcode length, the opcode,
			// then message as the remainder.
			ByteBuffer buf = new ByteBuffer (this.payload);
            this.roomID = buf.readInt(); 
			this.senderID = buf.readInt(); 
			this.receiverID = buf.readInt(); 
			this.opCodeLength = buf.readByte();
			if (this.opCodeLength != 0)
				this.opCode = buf.readBytes (this.opCodeLength);
			this.message = buf.remainData();
			return baseResult;
		}

		public override byte[] toBytes ()
		{
			ByteBuffer buf = new ByteBuffer ();
			buf.writeInt(this.roomID);
			buf.writeInt(this.senderID);
			buf.writeInt(this.receiverID);
			// opCode and message must be non-null, and opCode at most 255 bytes.
			buf.writeByte((byte)this.opCode.Length);
			if (this.opCode.Length != 0)
				buf.writeBytes (this.opCode);
			buf.writeBytes (this.message);
			this.payload = buf.toArray ();

			return base.toBytes ();
		}
	}

	/// <summary>
	/// ping time = pongTime - pingTime.
	/// </summary>
	public class Ping:TMessage{
		public long sequence;
		public long timestamp;

        public Ping()
        {
            this.msgType = MessageType.Ping;
        }

		public override TMessage fromByte (byte[] rawData)
		{
			TMessage baseResult = base.fromByte (rawData);
			ByteBuffer buf = new ByteBuffer (this.payload);
			// Payload is sequence then timestamp, in the same order toBytes writes them.
			this.sequence = buf.readLong();
			this.timestamp = buf.readLong();
			return baseResult;
		}

		public override byte[] toBytes ()
		{
			ByteBuffer buf = new ByteBuffer ();
			buf.writeLong (this.sequence);
			buf.writeLong(this.timestamp);
			this.payload = buf.toArray ();

			return base.toBytes ();
		}
	}

	/// <summary>
	/// pong msg timestamp is the time when the server received ping message
	/// </summary>
	public class Pong:TMessage{
		public long sequence;
		public long timestamp;

        public Pong()
        {
            this.msgType = MessageType.Pong;
        }

		public override TMessage fromByte (byte[] rawData)
		{
			TMessage baseResult = base.fromByte (rawData);
			ByteBuffer buf = new ByteBuffer (this.payload);
			this.sequence = buf.readLong();
			this.timestamp = buf.readLong();
			return baseResult;
		}

		public override byte[] toBytes ()
		{
			ByteBuffer buf = new ByteBuffer ();
			buf.writeLong (this.sequence);
			buf.writeLong(this.timestamp);
			this.payload = buf.toArray ();

			return base.toBytes ();
		}
	}

	/// <summary>
	/// Chooses the TMessage subclass from the first byte and lets it parse the rest.
	/// </summary>
	public class MessageFactory{
		public static TMessage fromBytes(byte[] rawData){
            return fromBytes(rawData, 0);
		}

        public static TMessage fromBytes(byte[] rawData, int offset)
        {
            TMessage message = null;
            MessageType msgType = (MessageType)Enum.ToObject(typeof(MessageType), rawData[offset]);
            // A type with no case leaves message null, so the fromByte call below throws
            // NullReferenceException.
            switch (msgType)
            {
                case MessageType.LogonRequest:
                    message = new LogonRequest();
                    break;
                case MessageType.LogonReply:
                    message = new LogonReply();
                    break;
                case MessageType.LogoutRequest:
                    message = new LogoutRequest();
                    break;
                case MessageType.LogoutReply:
                    message = new LogoutReply();
                    break;
                case MessageType.Request:
                    message = new Request();
                    break;
                case MessageType.Response:
                    message = new Response();
                    break;
                case MessageType.Publish:
                    message = new Publish();
                    break;
                case MessageType.Subscribe:
                    message = new Subscribe();
                    break;
                case MessageType.RoomMsg:
                    message = new RoomMsg();
                    break;
                case MessageType.Ping:
                    message = new Ping();
                    break;
                case MessageType.Pong:
                    message = new Pong();
                    break;
                case MessageType.ResendRequest:
                    message = new ResendRequest();
                    break;
                case MessageType.ResendResponse:
                    message = new ResendResponse();
                    break;
                case MessageType.Unsubscribe:
                    message = new Unsubscribe();
                    break;
            }
            byte[] data = rawData;
            // The type byte sits at rawData[offset]. The tail is copied so fromByte can parse from
            // index 0.
            if (offset != 0)
            {
                data = new byte[rawData.Length - offset];
                Array.Copy(rawData, offset, data, 0, data.Length);
            }
            message.fromByte(data);
            return message;
        }
	}
}
