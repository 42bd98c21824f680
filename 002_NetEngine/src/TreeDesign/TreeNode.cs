/*
 * A tree node holding a parent link, an ordered child list, an optional child limit and an
 * arbitrary content object. AddChild and InsertChild detach a node from its previous parent before
 * linking it here. AddChild, InsertChild, RemoveChild and RemoveAll each update both the child
 * list and the node's parent link. A limit of 0 makes CheckValid throw in most child operations; a
 * negative limit means unlimited.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace TreeDesign
{
    ///树
    public class TreeNode
    {
        TreeNode _parent;
        /// <summary>
        /// -1 means unlimited, 0 means no children, and a positive value caps the count reported by
        /// canHasChildren.
        /// </summary>
        int _maxChildrenLimit = -1;
        protected List<TreeNode> _children = new List<TreeNode>();
        public TreeNode parent { get { return _parent; } }
        /// <summary>
        /// For example, a limit of 3 with 3 children gives false, while any negative limit gives
        /// true.
        /// </summary>
        public bool canHasChildren { get { return maxChildrenLimit < 0 || childCount < maxChildrenLimit; } }
        public bool Contains(TreeNode node)
        {
            return _children.Contains(node);
        }
        public int maxChildrenLimit { get { return _maxChildrenLimit; } set { _maxChildrenLimit = value; } }
        public object content { get; set; }
        /// <summary>
        /// 移除自己
        /// </summary>
        public void RemoveSelf()
        {
            if (parent == null)
                return;
            parent.RemoveChild(this);
        }
        /// <summary>
        /// Throws only when the limit is exactly 0; positive limits are not checked here.
        /// </summary>
        void CheckValid()
        {
            if (maxChildrenLimit == 0)
            {
                throw new Exception("Can not add child");
            }
        }
        /// <summary>
        /// 添加一个子节点
        /// </summary>
        /// <param name="node"></param>
        public void AddChild(TreeNode node)
        {
            CheckValid();
            if (node == this)
            {
                Debug.LogError("can not add self.");
                return;
            }
            // Detaching first also covers a node already under this parent, so re-adding moves it
            // to the end.
            node.RemoveSelf();
            _children.Add(node);
            node._parent = this;
        }
        /// <summary>
        /// 插入一个子节点，插入后会使得pos位置变成node
        /// </summary>
        /// <param name="node"></param>
        /// <param name="pos"></param>
        /// <param name="keepPosition">是否轻度地重绘替换node的View</param>
        public bool InsertChild(TreeNode node, int pos, bool keepPosition = false)
        {
            CheckValid();
            if (node == this)
            {
                Debug.LogError("can not add self.");
                return false;
            }
            // pos is a gap in the current list. For [A,B,C], moving A to pos 2 gives targetIdx 0,
            // so pos becomes 1 and the result is [B,A,C]. A pos of 0 or 1 would leave the order
            // unchanged, so the method returns false.
            if (node.parent == this)
            {
                int targetIdx = _children.IndexOf(node);
                if (targetIdx == pos || targetIdx + 1 == pos)
                    return false;
                if (targetIdx < pos)
                    pos--;
            }
            node.RemoveSelf();
            // List.Insert throws if pos is negative or greater than the count after removal.
            _children.Insert(pos, node);
            node._parent = this;
            return true;

        }
        /// <summary>
        /// 从子节点移除一个节点
        /// </summary>
        /// <param name="node"></param>

        public bool RemoveChild(TreeNode node)
        {
            CheckValid();
            node._parent = null;
            // Returns whether the node was actually in the child list.
            return _children.Remove(node);
        }
        public void RemoveAll()
        {
            // Every child's parent link is cleared before the list is emptied, so no child still
            // points here.
            for (int i = 0; i < _children.Count; i++)
            {
                _children[i]._parent = null;
            }
            _children.Clear();
        }
        /// <summary>
        /// 返回子节点的个数
        /// </summary>

        public int childCount
        {
            get { return _children.Count; }
        }
        /// <summary>
        /// 判断是否有子节点
        /// </summary>
        public bool hasChildren
        {
            get { return _children.Count > 0; }
        }
        /// <summary>
        /// 返回索引为idx的子节点
        /// </summary>
        /// <param name="idx"></param>
        /// <returns></returns>
        public TreeNode GetChild(int idx)
        {
            CheckValid();
            // An idx out of range throws ArgumentOutOfRangeException.
            return _children[idx];
        }
        /// <summary>
        /// 返回最后一个子节点
        /// </summary>
        public TreeNode lastChild
        {
            get
            {
                CheckValid();
                // Returns null for an empty list instead of throwing.
                if (!hasChildren)
                    return null;
                return _children[_children.Count - 1];
            }
        }
    }
}
