/*
 * Provides a fixed-capacity list: SetSize allocates the backing array, pushback appends until the
 * count reaches that capacity, and the indexers read or write any slot of the array regardless of
 * the count. Clear empties the slots and zeroes both counters but keeps the array, so SetSize must
 * run again before appending. ClassArraySet fills an array's first entries with newly constructed
 * objects.
 */
using System;

namespace TDBLoader
{
    public class Vector<T>
    {
        uint m_iPos = 0;
        uint m_iCapacity = 0;
        private T[] m_Member;

        public uint Size()
        {
            return m_iPos;
        }

        public int capacity()
        {
            return m_Member.Length;
        }

        public T this[uint dwIndex]
        {
            get
            {
                return m_Member[dwIndex];
            }
            set
            {
                m_Member[dwIndex] = value;
            }
        }

        public T this[int iIndex]
        {
            get
            {
                return m_Member[iIndex];
            }
            set
            {
                m_Member[iIndex] = value;
            }
        }

        public Vector()
        {
            m_iPos = 0;
            m_iCapacity = 0;
        }

        public Vector(uint dwCapacity)
        {
            m_iPos = 0;
            m_iCapacity = 0;
            SetSize(dwCapacity);
        }

        /// <summary>
        /// A zero capacity sets the limit to zero but leaves any earlier array in place.
        /// </summary>
        public void SetSize(uint dwCapacity)
        {
            m_iCapacity = dwCapacity;

            // 메모리 할당!
            if (dwCapacity != 0) m_Member = new T[dwCapacity];
        }

        public bool pushback(T memeber)
        {
            // The array never grows: with capacity 3, the fourth call returns false and the item
            // is dropped.
            if (m_iCapacity <= m_iPos)
            {
                return false;
            }

            m_Member[m_iPos] = memeber;
            m_iPos++;
            return true;
        }

        public void Clear()
        {
            if (m_Member != null) Array.Clear(m_Member, 0, m_Member.Length);
            m_iPos = 0;
            m_iCapacity = 0;
        }
    }

    public static class ClassArraySet<T> where T : new()
    //참고 : C# 제너릭 클래스에게만 기본 생성자를 호출할 수 있는 문법이 존재
    {        
        public static void Set(T[] pkTemp, uint dwSize)
        {
            for (int i = 0; i < dwSize; ++i)
                pkTemp[i] = new T();
        }
    }
}
